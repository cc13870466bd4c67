/*
 * Exposes TerminalInfo records through ITerminalInfo by forwarding each call, with its argument
 * unchanged, to the matching method of the generic Repository base; nothing is stored in this
 * class.
 */
using SolveTro.Database.Servcies.Interface;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    internal class TerminalInfoRepository : Repository<Model.TerminalInfo>, ITerminalInfo
    {
        /// <summary>
        /// Gives the base the MerchantID property name as its key name; the ID strings taken by the
        /// get and delete methods below go straight to the base's Get and Delete.
        /// </summary>
        public TerminalInfoRepository() : base(nameof(Model.TerminalInfo.MerchantID))
        {
        }

        public List<Model.TerminalInfo> GetAllTerminalInfosData()
        {
            return GetAll();
        }

        public Model.TerminalInfo GetTerminalInfoData(string TerminalInfoID)
        {
            return Get(TerminalInfoID);
        }

        public void DeleteAllTerminalInfos()
        {
            DeleteAll();
        }

        public void DeleteTerminalInfo(string TerminalInfoID)
        {
            Delete(TerminalInfoID);
        }

        public void InsertTerminalInfo(Model.TerminalInfo TerminalInfo)
        {
            Insert(TerminalInfo);
        }

        public void UpdateTerminalInfo(Model.TerminalInfo TerminalInfo)
        {
            Update(TerminalInfo);
        }
    }
}
