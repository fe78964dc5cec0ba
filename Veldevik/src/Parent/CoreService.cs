/*
 * Fetches parent-portal lists from the server. Each method creates its own HttpFactory, serializes
 * the criteria to JSON and calls GetDataAsync with the action "fetch". Any exception reaches the
 * caller unchanged.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Veldevik.Models;
using Newtonsoft.Json;

namespace Veldevik.Parent
{
    class CoreService
    {
        public async Task<List<PortalParentCommunication>> GetPortalParentChatList(ParentCommunicationCriteria criteria)
        {
            try
            {
                var httpFactory = new HttpFactory();
                // The first argument becomes "PortalParentCommunicationList", and the second is
                // "PortalParentCommunication".
                return await httpFactory.GetDataAsync<List<PortalParentCommunication>>(nameof(PortalParentCommunication) + "List", nameof(PortalParentCommunication), "fetch", JsonConvert.SerializeObject(criteria));
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<List<TeacherInformation>> GetPortalTeacherList(ParentCommunicationCriteria criteria)
        {
            try
            {
                var httpFactory = new HttpFactory();
                // Unlike the chat list call, the second argument here is the criteria type's name.
                return await httpFactory.GetDataAsync<List<TeacherInformation>>("TeacherInformationList", nameof(ParentCommunicationCriteria), "fetch", JsonConvert.SerializeObject(criteria));
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
