// The extensions window (ShowFrmExtensions): rows follow the phone server's statuses and the status
// menu; the filter is kept as a user setting and the window's bounds as the "FormExtension" layout.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using Newtonsoft.Json.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Phone.Dialer;
using PELDEBEX.Client.Phone.Dialer.Panels;
using Xunit;
using UserSetting = PELDEBEX.ServerCluster.Server.UserSetting;

namespace Dialer.Tests
{
    public class ExtensionTests
    {
        /// <summary>
        /// The user-setting key of the status filter: SavedFilter reads it back from
        /// usersettings.json, and the theory seeds it through the server's UserSettingDB.
        /// </summary>
        private const string FilterKey = "FrmExtension_StatusFilters";

        /// <summary>
        /// Reads a private instance field by reflection; a misspelt name gives a null FieldInfo and
        /// so a NullReferenceException rather than a failed assertion.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Returns the open window only after WaitFor sees it, so a window that never appears fails
        /// here rather than in a later lookup.
        /// </summary>
        private static FrmExtension Open(TestHost host)
        {
            host.Perform("ShowFrmExtensions");
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmExtension>() != null));
            return host.OpenForm<FrmExtension>();
        }

        /// <summary>Each shown row as "name number", in the grid's order, read through the grid's own formatting.</summary>
        private static List<string> Rows(TestHost host, FrmExtension form) => host.Ui(() =>
        {
            // The grid sits inside the window's CtrlExtension panel, so two private fields are
            // read in turn.
            var grid = Field<GridControl>(Field<CtrlExtension>(form, "CtrlExtension"), "grdStatuses");
            // Trim drops the leading space when the name cell is empty, so an extension with no
            // name shows as its number alone, for example "1001".
            return grid.Rows.Cast<DataGridViewRow>()
                .Select(r => $"{r.Cells[0].FormattedValue} {r.Cells[1].FormattedValue}".Trim()).ToList();
        });

        /// <summary>The status cell's image and the tooltip the panel gives over it.</summary>
        private static (object Image, string Tip) StatusCell(TestHost host, FrmExtension form, int row) => host.Ui(() =>
        {
            var panel = Field<CtrlExtension>(form, "CtrlExtension");
            var grid = Field<GridControl>(panel, "grdStatuses");
            // Column 2 is the status column; its cell's centre stands for where the pointer would
            // rest.
            Rectangle cell = grid.GetCellDisplayRectangle(2, row, false);
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(grid, new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
            // The panel's private tooltip handler is called directly with a null sender, so the
            // tip is read without a real hover.
            typeof(CtrlExtension).GetMethod("OnGetActiveObjectInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, e });
            // e.Info stays null when the handler offers no tip, and the null-conditional then
            // gives a null Tip.
            return (grid.Rows[row].Cells[2].FormattedValue, e.Info?.Text);
        });

        /// <summary>
        /// The order OK, Busy, Unknown matches the theory's ok, busy and unknown arguments.
        /// </summary>
        private static bool[] Checked(TestHost host, FrmExtension form) => host.Ui(() =>
            new[] { "mnuToolbarFilterOK", "mnuToolbarFilterBusy", "mnuToolbarFilterUnknown" }
                .Select(n => Field<BarCheckItem>(form, n).Checked).ToArray());

        private static string SavedFilter(TestHost host)
        {
            // The file is an array of Key/Value objects; Single fails the test if the filter key
            // is missing or stored twice.
            var file = JArray.Parse(File.ReadAllText(Path.Combine(host.Folder, "usersettings.json")));
            return (string)file.Single(s => (string)s["Key"] == FilterKey)["Value"];
        }

        [Fact]
        public void RowsFollowTheServersStatusesAndTheStatusMenu()
        {
            using var pbx = new Pbx();
            using var host = new TestHost();
            host.Perform("StartSoftPhone");
            var form = Open(host);
            // Every extension starts NotInUse (Unknown), which the default filter hides.
            Assert.True(TestHost.WaitFor(() => pbx.Saw("Phone_ExtensionStatusChecking")));
            Assert.Empty(Rows(host, form));

            // Afterwards 1002 (InUse) shows the Busy tip and 1003 (Ringing) shows Idle, and both
            // pass the default OK-and-Busy filter.
            pbx.Command("status 1003 Ringing");
            pbx.Command("status 1002 InUse");
            // Statuses arrive asynchronously, so the row count is polled; on failure, the message
            // lists the rows seen.
            Assert.True(TestHost.WaitFor(() => Rows(host, form).Count == 2), string.Join("|", Rows(host, form)));
            Assert.Equal(new[] { "Bob Staff 1002", "Carol Desk 1003" }, Rows(host, form));
            // Rows are in number order, so row 0 is 1002 and row 1 is 1003.
            var busy = StatusCell(host, form, 0);
            var ok = StatusCell(host, form, 1);
            Assert.IsAssignableFrom<Image>(busy.Image);
            Assert.IsAssignableFrom<Image>(ok.Image);
            Assert.Equal(new[] { "Busy", "Idle" }, new[] { busy.Tip, ok.Tip });

            // The status menu: Busy off hides 1002; Unknown on shows 1001, in number order.
            host.Ui(() => Field<BarCheckItem>(form, "mnuToolbarFilterBusy").Checked = false);
            Assert.Equal(new[] { "Carol Desk 1003" }, Rows(host, form));
            // The saved value lists the checked statuses by index (0 OK, 1 Busy, 2 Unknown), so
            // with Busy unchecked only 0 remains.
            Assert.Equal("[0]", SavedFilter(host));
            host.Ui(() => Field<BarCheckItem>(form, "mnuToolbarFilterUnknown").Checked = true);
            Assert.Equal(new[] { "1001", "Carol Desk 1003" }, Rows(host, form));
            Assert.Equal("Unknown", StatusCell(host, form, 0).Tip);
            Assert.Equal("[0,2]", SavedFilter(host));

            // A status the server reports later moves the row in or out of the filtered list.
            pbx.Command("status 1003 InUse");
            // 1003 now falls under Busy, which is unchecked, so only the unnamed 1001 is left.
            Assert.True(TestHost.WaitFor(() => Rows(host, form).SequenceEqual(new[] { "1001" })), string.Join("|", Rows(host, form)));
        }

        /// <summary>
        /// An empty saved string writes no setting at all, so the window falls back to OK and Busy
        /// and stores "[0,1]"; an explicit "[]" stays all unchecked.
        /// </summary>
        [Theory]
        [InlineData("", true, true, false, "[0,1]")]
        [InlineData("[2]", false, false, true, "[2]")]
        [InlineData("[0,1,2]", true, true, true, "[0,1,2]")]
        [InlineData("[]", false, false, false, "[]")]
        public void SavedFilterIsRestoredAndNoneGivesOkAndBusy(string saved, bool ok, bool busy, bool unknown, string after)
        {
            using var host = new TestHost();
            // User 1 is HostData's default LoginUserId, so the window reads this setting as the
            // login user's own.
            if (saved != "")
                ServerProvider.Server.UserSettingDB.SaveOrUpdate(new UserSetting { UserId = 1, Key = FilterKey, Value = saved });
            var form = Open(host);
            Assert.Equal(new[] { ok, busy, unknown }, Checked(host, form));
            // The filter read at open is written back, so even the defaulted case leaves a stored
            // value.
            Assert.Equal(after, SavedFilter(host));
        }

        [Fact]
        public void LayoutIsSavedOnCloseAndRestoredOnOpen()
        {
            using var host = new TestHost();
            var form = Open(host);
            // Stored in layout.json under FormExtension as an array of x, y, width and height, in
            // that order.
            var bounds = new Rectangle(70, 80, 420, 330);
            host.Ui(() => { form.Bounds = bounds; form.Close(); });
            var saved = JObject.Parse(File.ReadAllText(Path.Combine(host.Folder, "layout.json")))["FormExtension"].ToObject<int[]>();
            Assert.Equal(new[] { 70, 80, 420, 330 }, saved);

            // A new window, not the closed one, must take the saved bounds.
            var again = Open(host);
            Assert.NotSame(form, again);
            Assert.Equal(bounds, host.Ui(() => again.Bounds));
        }
    }
}
