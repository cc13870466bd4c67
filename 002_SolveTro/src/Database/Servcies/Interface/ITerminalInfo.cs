/*
 * Defines storage for terminal info: get all, get one by string ID, insert, update and delete. It
 * has no access modifier, so the interface is internal to its assembly.
 */
using System;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies.Interface
{
    interface ITerminalInfo : IDisposable
    {
        List<Model.TerminalInfo> GetAllTerminalInfosData();
        Model.TerminalInfo GetTerminalInfoData(string TerminalInfoID);
        void DeleteAllTerminalInfos();
        void DeleteTerminalInfo(string TerminalInfoID);
        void InsertTerminalInfo(Model.TerminalInfo TerminalInfo);
        void UpdateTerminalInfo(Model.TerminalInfo TerminalInfo);
    }
}
