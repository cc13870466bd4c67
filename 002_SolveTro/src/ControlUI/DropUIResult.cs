/*
 * Holds two string values, Nonce and Type, with no logic of its own.
 */
using System;

namespace SolveTro.ControlUI
{
    public class DropUIResult
    {
        public String Nonce { get; set; }
        public String Type { get; set; }
    }
}
