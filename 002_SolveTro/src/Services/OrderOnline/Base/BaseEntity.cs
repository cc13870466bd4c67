/*
 * Gives derived service classes an empty Dispose to satisfy IDisposable.
 */
using System;

namespace SolveTro.Services.OrderOnline.Base
{
    public class BaseEntity : IDisposable
    {
        public void Dispose()
        {

        }
    }
}
