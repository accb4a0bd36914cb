using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiddleLayer
{
    public static class API_FetchResults
    {
        /// <summary>
        /// Any failure in the data layer is logged and returned as an empty string. Callers must
        /// treat empty as failure, not as an empty reply.
        /// </summary>
        public static async Task<string> savescreencapture(object data)
        {
            string result = string.Empty;
            using (var callClientAPI = new DBLayer.DataAccess())
            {
                try
                {
                    result = await callClientAPI.saveScreenData(data);

                }
                catch (Exception ex)
                {
                    Utility.LogWrite("Error (savescreencapture):", ex.Message);
                    result = string.Empty;
                }
                return result;
            }
        }

        /// <summary>
        /// Needs user and user.access to be non-null. A disposed UserDetail has null access, which
        /// ends in the catch and returns empty.
        /// </summary>
        public static async Task<string> getuseractivetasks(screenshotcapture.UserDetail user)
        {
            string result = string.Empty;
            using (var callClientAPI = new DBLayer.DataAccess())
            {
                try
                {
                    // Company ids go out as JSON array text, so ids 3 and 7 become "[3,7]" and a
                    // user with no companies sends "[]".
                    string companyids = JsonConvert.SerializeObject(user.access.Select(c => c.CompanyId).ToArray());
                    result = await callClientAPI.getActiveTasks(user.UserId, companyids);
                }
                catch (Exception ex)
                {
                    Utility.LogWrite("Error (getuseractivetasks):", ex.Message);
                    result = string.Empty;
                }
                return result;
            }
        }


        /// <summary>
        /// Like the other fetch methods, this returns an empty string on any error.
        /// </summary>
        public static async Task<string> getDesktopVersion(int userid)
        {
            string result = string.Empty;
            using (var callClientAPI = new DBLayer.DataAccess())
            {
                try
                {
                    result = await callClientAPI.getDesktopAppVersion(userid);
                }
                catch (Exception ex)
                {
                    Utility.LogWrite("Error (getDesktopVersion):", ex.Message);
                    result = string.Empty;
                }
                return result;
            }
        }
        /// <summary>
        /// Errors are only logged here, so the caller gets no sign of success or failure.
        /// </summary>
        public static void updateDestopVersion(int userid, string version)
        {
            using (var callClientAPI = new DBLayer.DataAccess())
            {
                try
                {
                    callClientAPI.updateDesktopAppVersion(userid, version);
                }
                catch (Exception ex)
                {
                    Utility.LogWrite("Error (updateDestopVersion):", ex.Message);
                }
            }

        }
    }

    public class DesktopAppVersion
    {
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
        public int UserFID { get; set; }
    }

    public class DesktopAppVersionRoot
    {
        public string type { get; set; }
        public List<DesktopAppVersion> data { get; set; }
    }

    class ScreenCaptureRequest
    {
        public string MyProperty { get; set; }

    }

    public class UserActiveTask
    {
        public int UserFID { get; set; }
        public string app_source { get; set; }
        public int taskfid { get; set; }
        public string start_datetime { get; set; }
        public int ComplianceFID { get; set; }
        public int ClientFID { get; set; }
        public int LocationFID { get; set; }
        public int CompanyFID { get; set; }
        public int Duration { get; set; }
    }

    /// <summary>
    /// Envelope for the active-task reply. It is a separate type from the Root in
    /// MiddleLayer_TotalDuration.
    /// </summary>
    public class Root
    {
        public string type { get; set; }
        public List<UserActiveTask> data { get; set; }
    }
}
