/*
 * Supplies the platform parts WaitSenderBase needs: running a delegate through MainThread.Work and
 * reporting connectivity through Xamarin.Essentials.
 */
using System;
using Xamarin.Essentials;

namespace AndroidBase
{
    public class WaitSender : WaitSenderBase
    {

        protected override void OnMainThread(Action method)
        {
            MainThread.Work(method);
        }

        /// <summary>
        /// Any access level other than None counts as connected, including Unknown, Local and
        /// ConstrainedInternet; an exception reports no connection.
        /// </summary>
        public override bool AvailableConnection
        {
            get
            {
                try
                {
                    if (Connectivity.NetworkAccess != NetworkAccess.None)
                        return true;
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
