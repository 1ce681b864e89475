/*
 * Provides the job-log page as one shared fragment: NewInstance builds it lazily on first read and
 * stores page number 2 in its arguments bundle, while all table behaviour comes from
 * TableJobsBase.
 */
using Android.OS;

using static GartaRo.TableBase;

namespace GartaRo {
    public class TableJobLogs : TableJobsBase {
        private const string ARG_PAGE_LOG = "ARG_PageJobsLogsFragment";

        private const int PageNumber = 2;

        protected static TableJobLogs Instance;

        public static TableJobLogs NewInstance {
            get {
                if (Instance == null) {
                    Instance = new TableJobLogs();

                    Bundle arguments = new Bundle();
                    arguments.PutInt(ARG_PAGE_LOG, PageNumber);
                    Instance.Arguments = arguments;
                }

                return Instance;
            }
            set { Instance = value; }
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Points Instance at the fragment Android actually created, which may not be the one
            // NewInstance built.
            Instance = this;
        }
    }
}
