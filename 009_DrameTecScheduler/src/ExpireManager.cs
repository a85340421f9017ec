/*
 * Decides from the current time which of three codes the main template page acts on: 0 shows only
 * an expiry notice, 1 enables the scheduler with no notice, and 2 does both.
 */
using System;

namespace DrameTec.Scheduler
{
    internal class ExpireManager
    {
        private bool FullVersion = true;
        private DateTime validStartDate = new DateTime(2010, 9, 13);
        private DateTime notifyLicenseDate = new DateTime(2011, 6, 7);
        private DateTime disableControlDate = new DateTime(2011, 7, 12);

        public int checkExpired()
        {
            // With FullVersion set true, the date checks are skipped and the result is always 1.
            if (FullVersion)
                return 1;
            else
            {
                if (DateTime.Compare(DateTime.Now, validStartDate) < 0) return 0;
                if (DateTime.Compare(DateTime.Now, notifyLicenseDate) < 0) return 1; //no message to the client
                if (DateTime.Compare(DateTime.Now, disableControlDate) <= 0) return 2; //show msg and enable scheduler
                else return 0; //0-show msg without displaying scheduler
            }
        }
    }
}
