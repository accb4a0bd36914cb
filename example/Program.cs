using MiddleLayer;
using Newtonsoft.Json;
using screenshotcapture;
using System;
using System.Threading.Tasks;

namespace Example
{
    /// <summary>
    /// Uses the middle layer against the API server at the API_BASE_URL setting.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            UserDetail user = new UserDetail();
            user.UserId = 5;
            user.access.Add(new CompanyAccessDetails { CompanyId = 3, name = "North", Screen_license = 1, capturingInterval = 5 });
            user.access.Add(new CompanyAccessDetails { CompanyId = 7, name = "South", Screen_license = 1, capturingInterval = 10 });

            // The version is set before the read below, so the read has a value to return for this
            // user.
            API_FetchResults.updateDestopVersion(user.UserId, "2.1.0");
            DesktopAppVersionRoot version = JsonConvert.DeserializeObject<DesktopAppVersionRoot>(await API_FetchResults.getDesktopVersion(user.UserId));
            foreach (DesktopAppVersion field in version.data)
            {
                Console.WriteLine("Desktop app version of user {0}: {1}", field.UserFID, field.FieldValue);
            }

            // Tasks are asked for by user and by the companies in its access list, which are 3 and
            // 7 here.
            Root tasks = JsonConvert.DeserializeObject<Root>(await API_FetchResults.getuseractivetasks(user));
            foreach (UserActiveTask task in tasks.data)
            {
                Console.WriteLine("Task {0} of user {1} in company {2}: {3} s from {4}", task.taskfid, task.UserFID, task.CompanyFID, task.Duration, task.start_datetime);
            }

            Console.WriteLine("Saved: " + await API_FetchResults.savescreencapture(new { UserFID = user.UserId, CompanyFID = 3, image = "aGVsbG8=" }));
        }
    }
}
