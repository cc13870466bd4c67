/*
 * Disposable repository contract for AutoSendMesssage records keyed by a string id. It offers
 * list-all, fetch by id, insert, update, delete by id and delete-all; callers should dispose
 * instances when done.
 */
using SolveTro.Model;
using System;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies.Interface
{
    public interface IAutoSendMesssageRepository: IDisposable
    {
        List<AutoSendMesssage> GetAllAutoSendMesssagesData();

        AutoSendMesssage GetAutoSendMesssageData(string AutoSendMesssageID);

        void DeleteAllAutoSendMesssages();

        void DeleteAutoSendMesssage(string AutoSendMesssageID);

        void InsertAutoSendMesssage(AutoSendMesssage AutoSendMesssage);

        void UpdateAutoSendMesssage(AutoSendMesssage AutoSendMesssage);
    }
}
