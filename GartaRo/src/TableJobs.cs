/*
 * Provides the jobs page as one shared fragment: NewInstance builds it lazily on first read and
 * stores page number 1 in its arguments bundle, while all table behaviour comes from
 * TableJobsBase.
 */
using Android.OS;

using static GartaRo.TableBase;

namespace GartaRo {
    public class TableJobs : TableJobsBase {
        private const string ARG_PAGE_JOB = "ARG_PageJobsFragment";

        private const int PageNumber = 1;

        protected static TableJobs Instance;

        public static TableJobs NewInstance {
            get {
                if (Instance == null) {
                    Instance = new TableJobs();

                    Bundle arguments = new Bundle();
                    arguments.PutInt(ARG_PAGE_JOB, PageNumber);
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
