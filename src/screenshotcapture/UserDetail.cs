using System;
using System.Collections.Generic;

namespace screenshotcapture
{
    /// <summary>
    /// Holds the signed-in user's id, device text, the companies they can reach, the chosen company
    /// and a notification count.
    /// </summary>
    public class UserDetail : IDisposable
    {
        public int UserId { get; set; }
        public string DeviceDetails { get; set; }
        public List<CompanyAccessDetails> access;
        public CompanyAccessDetails selectedCompany;
        public int notificationCount { get; set; }

        /// <summary>
        /// Starts with an empty access list and an empty selected company, so reads made before
        /// sign-in do not meet null.
        /// </summary>
        public UserDetail()
        {
            this.UserId = 0;
            access = new List<CompanyAccessDetails>();
            selectedCompany = new CompanyAccessDetails();
            notificationCount = 0;
        }

        /// <summary>
        /// After Dispose, access and selectedCompany are null, so later use of either throws.
        /// </summary>
        public void Dispose()
        {
            this.UserId = 0;
            this.access.Clear();
            this.selectedCompany = null;
            this.access = null;
            this.notificationCount = 0;
        }
    }

    /// <summary>
    /// One company the user can reach, with its screen licence and capture interval.
    /// </summary>
    public class CompanyAccessDetails
    {
        public int CompanyId { get; set; }
        public string name { get; set; }
        public int Screen_license { get; set; }
        public int capturingInterval { get; set; }
    }
}
