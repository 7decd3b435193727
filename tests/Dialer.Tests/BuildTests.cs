/*
 * Performing the host's ShowFrmExtensions argument, with the modules the host's container
 * supplies, opens the extensions window, and the test checks that it is owned by the host's main
 * form.
 */
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Phone.Dialer;
using Xunit;

namespace Dialer.Tests
{
    public class BuildTests
    {
        [Fact]
        public void ModuleFromTheContainerOpensTheExtensionsWindow()
        {
            using var host = new TestHost();
            host.Perform("ShowFrmExtensions");
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmExtension>() != null));
            Assert.Same(host.MainForm, host.Ui(() => host.OpenForm<FrmExtension>().Owner));
        }
    }
}
