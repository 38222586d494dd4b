using System.Windows.Forms;
using System.Threading;

namespace REX.Common
{

    public class REXWebBrowser
    {

        public WebBrowser    WB;
        public string        URL;
        public Thread        ThreadRef;

        public void Start()
        {

            // Navigate is marshalled to the control's thread from a newly created thread. WB and URL
            // must be assigned before Start.
            ThreadStart pt = new ThreadStart(StartThread);
            ThreadRef = new Thread(pt);
            ThreadRef.Start();

        }

        public void StartThread()
        {

            WB.Invoke(new MethodInvoker(() => WB.Navigate(URL)));

        }

    }

}
