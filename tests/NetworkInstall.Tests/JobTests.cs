/*
 * Drives Form1 through its user jobs and checks the XML files and log it leaves behind. Each test
 * gets its own temporary working folder, filled with copies of the stub files. The constructor and
 * Dispose change and restore the process-wide current directory, which is why parallel test runs
 * are switched off. Interactive tests build and show Form1 directly and reach its private fields
 * and protected event methods through reflection. The batch modes D, R and S run through the
 * assembly entry point on a background thread. Results are read back as compact "unit=ip" or
 * NetConfig strings, so each assertion compares one string.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetworkInstall.Tests
{
    // Each test runs in a fresh folder holding the stand-in controller files of stubs/ under the
    // Windows path names that Form1 reads (under Mono on Linux each is one file name).
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Kli and User are the live pair. D writes its user list to Uninst, and P reads Media. P
        /// saves into KliStore and UserStore, and S restores from them.
        /// </summary>
        const string Kli = @"C:\KRC\ROBOTER\Config\User\Common\KLIConfig.xml";
        const string User = @"C:\KRC\ROBOTER\Config\User\Common\EthernetKRL.xml";
        const string Uninst = @"C:\KRC_OPTION\EthernetKRL\REINST\Internat\KrcSetup\Krc\Roboter\Config\User\Common\EthernetKRL.xml";
        const string Media = @"D:\LANDALIA_OPT\EthernetKRL\INTERNAT\KRCSETUP\KRC\Roboter\Config\User\Common\EthernetKRL.xml";
        const string KliStore = @"C:\KRC_OPTION\EthernetKRLtmp\PREPNET\KLIConfig.xml";
        const string UserStore = @"C:\KRC_OPTION\EthernetKRLtmp\PREPNET\EthernetKRL.xml";
        const string Log = @"C:\KRC\ROBOTER\LOG\EthernetKRLNetwork.log";
        /// <summary>
        /// Units 1 and 2 come from the stub KLI file and are never user units, so every saved list
        /// starts with them. The trailing space lets user units be appended directly.
        /// </summary>
        const string Installed = "1=192.168.0.2 2=172.17.0.1 ";

        /// <summary>
        /// Captured before the constructor moves the current directory, so Dispose can put it back.
        /// </summary>
        readonly string home = Environment.CurrentDirectory;
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Form1 form;

        public JobTests()
        {
            // Stubs are read from the base directory, which does not follow the current directory
            // about to change.
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(dir);
            // From here until Dispose, every relative file access, Form1's included, lands in this
            // test's folder.
            Environment.CurrentDirectory = dir;
            foreach (var p in new[] { Kli, KliStore, @"C:\KRC_OPTION\EthernetKRL\REINST\Internat\KLI\KLIConfig.xml" })
                File.Copy(Path.Combine(stubs, "KLIConfig.xml"), p);
            foreach (var p in new[] { User, Uninst, Media, UserStore, @"C:\KRC_OPTION\EthernetKRL\REINST\Internat\KLI\EthernetKRL.xml" })
                File.Copy(Path.Combine(stubs, "UserConfig.xml"), p);
        }

        public void Dispose()
        {
            // Batch tests never set form, hence the null-conditional call.
            form?.Dispose();
            Environment.CurrentDirectory = home;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Replaces every occurrence; a missing from string leaves the file unchanged without any
        /// error.
        /// </summary>
        static void Patch(string path, string from, string to) =>
            File.WriteAllText(path, File.ReadAllText(path).Replace(from, to));

        // Starts the program as its users do and waits until it ends by itself.
        static void Run(string mode)
        {
            // Runs Program.Main with the single argument mode. Background threading keeps a hung
            // form from holding the test process open.
            var t = new Thread(() => typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { new[] { mode } })) { IsBackground = true };
            t.Start();
            // A mode that waits for user input fails here after 20 seconds.
            Assert.True(t.Join(20000), "the program did not end");
        }

        void Open(string mode)
        {
            // No message loop runs for this form; tests fire events by hand through Raise and pump
            // messages only where a timer must tick.
            form = new Form1(mode);
            form.Show();
        }

        /// <summary>
        /// Reads a private instance field of Form1 by name; a misspelt name makes GetField return
        /// null and the call throw.
        /// </summary>
        T Get<T>(string field) => (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Calls the protected On... method, so the control's handlers run as if the event had
        /// really happened.
        /// </summary>
        void Raise(object control, string method, EventArgs e = null) =>
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e ?? EventArgs.Empty });

        void Click(string control) => Raise(Get<Control>(control), "OnClick");

        TreeView Tree => Get<TreeView>("treeView");

        /// <summary>
        /// Children of the User or Installed branch under the KLI root, in tree order.
        /// </summary>
        string[] Texts(string branch) => Tree.Nodes["KLI"].Nodes[branch].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>
        /// Selects the first User child with this text and returns it; First throws if no node
        /// matches.
        /// </summary>
        TreeNode Select(string text) =>
            Tree.SelectedNode = Tree.Nodes["KLI"].Nodes["User"].Nodes.Cast<TreeNode>().First(n => n.Text == text);

        // Starts an edit of a User node with the Edit button (or a double click on the tree) and
        // types the label as the user would, unless the program refused to start the edit.
        void Edit(string text, string label, bool doubleClick = false)
        {
            TreeNode node = Select(text);
            if (doubleClick) Raise(Tree, "OnDoubleClick"); else Click("button_edit");
            // LabelEdit stays false when Form1 refuses the edit, for example once the unit limit
            // is reached.
            if (!Tree.LabelEdit) return;
            Tree.Controls.OfType<TextBox>().First().Text = label;
            // false commits instead of cancelling, so Form1 validates and applies the typed label.
            node.EndEdit(false);
        }

        string Message => Get<Label>("label_msg").Text;

        bool Attention => Get<PictureBox>("picture_Att").Visible;

        /// <summary>
        /// null for a missing file lets before/after comparisons also catch files that should not
        /// have been created.
        /// </summary>
        static string Text(string path) => File.Exists(path) ? File.ReadAllText(path) : null;

        // The saved file as "unit=ip" of each IfConfig, or the text of each NetConfig.
        static string Read(string path, string tag)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            return string.Join(" ", doc.GetElementsByTagName(tag).Cast<XmlElement>()
                .Select(n => tag == "IfConfig" ? n.GetAttribute("Unit") + "=" + n.GetAttribute("Ip") : n.InnerText));
        }

        [Fact]
        public void Job1_ShowsUserAndInstalledInterfacesAndLogsTheStart()
        {
            Open("");
            // User lists the units named in the NetConfig entries (7, then 5), followed by the
            // "New" node used for adding.
            Assert.Equal(new[] { "10.0.7.1", "10.0.5.1", "New" }, Texts("User"));
            // The remaining IfConfig units, unit 6 included, appear under Installed.
            Assert.Equal(new[] { "10.0.6.1", "172.17.0.1", "192.168.0.2" }, Texts("Installed"));
            Assert.Contains("Call paramter: Time:", File.ReadAllText(Log));
        }

        [Fact]
        public void Job2_AddsInterfacesWithTheNextUnits()
        {
            Open("");
            // Each add takes the next unit above the highest one in use: 7 gives 8, then 9.
            Edit("New", "10.0.8.1");
            Edit("New", "10.0.9.1");
            Assert.Equal(new[] { "10.0.7.1", "10.0.5.1", "10.0.8.1", "10.0.9.1", "New" }, Texts("User"));
            Assert.Equal(Color.Red, Select("10.0.9.1").ForeColor);
            Click("button_weiter");
            // The KLI file stores the units in ascending order; the new ones get netmask ffffff00.
            Assert.Equal(Installed + "5=10.0.5.1 6=10.0.6.1 7=10.0.7.1 8=10.0.8.1 9=10.0.9.1", Read(Kli, "IfConfig"));
            Assert.Contains("Ip=\"10.0.9.1\" Netmask=\"ffffff00\"", File.ReadAllText(Kli));
            // Unit 6 stays installed, so NetConfig lists only 5, 7, 8 and 9.
            Assert.Equal("5 7 8 9", Read(User, "NetConfig"));
        }

        [Fact]
        public void Job3_RefusesABadAddressAndRestoresThePromptAfterTwoSeconds()
        {
            Open("");
            // An address that does not parse is refused, and the selection stays on "New".
            Edit("New", "10.0.8.x");
            Assert.Equal("New", Tree.SelectedNode.Text);
            Assert.Equal("Input mismatch!", Message);
            Assert.True(Attention);
            // Pumps messages for 2.5 seconds so the form's two-second timer can fire; without
            // DoEvents nothing would tick.
            for (var end = DateTime.Now.AddSeconds(2.5); DateTime.Now < end; Thread.Sleep(50)) Application.DoEvents();
            Assert.Equal("Modify Network to get Ethernet support", Message);
            Assert.False(Attention);
        }

        [Fact]
        public void Job4_RefusesAddingOnceUnitNineIsReachedButStillEdits()
        {
            // Renumbering unit 7 to 9 in both files makes 9 the highest user unit, which is the
            // cap.
            Patch(Kli, "Unit=\"7\"", "Unit=\"9\"");
            Patch(User, ">7<", ">9<");
            Open("");
            Edit("New", "10.0.8.1");
            Assert.Equal("Limit reached!", Message);
            Assert.True(Attention);
            Assert.False(Tree.LabelEdit);
            Edit("10.0.5.1", "10.0.5.2");
            Assert.Equal(new[] { "10.0.7.1", "10.0.5.2", "New" }, Texts("User"));
        }

        [Fact]
        public void Job5_ChangesAddresses()
        {
            Open("");
            // A double click on the tree starts the same edit as the Edit button.
            Edit("10.0.5.1", "10.0.5.9", doubleClick: true);
            Edit("10.0.7.1", "10.0.7.9");
            Assert.Equal(new[] { "10.0.7.9", "10.0.5.9", "New" }, Texts("User"));
            Click("button_weiter");
            // Units keep their numbers; only their addresses change.
            Assert.Equal(Installed + "5=10.0.5.9 6=10.0.6.1 7=10.0.7.9", Read(Kli, "IfConfig"));
        }

        [Fact]
        public void Job6_DeletesAnInterfaceAndMovesTheUnitsAboveDown()
        {
            // Moving unit 1 to 0 shows that units below the deleted one stay untouched.
            Patch(Kli, "Unit=\"1\"", "Unit=\"0\"");
            Open("");
            Select("10.0.5.1");
            Click("button_delete");
            Assert.Equal(new[] { "10.0.7.1", "New" }, Texts("User"));
            Click("button_weiter");
            Assert.Equal("0=192.168.0.2 2=172.17.0.1 5=10.0.6.1 6=10.0.7.1", Read(Kli, "IfConfig"));
            Assert.Equal("6", Read(User, "NetConfig"));
        }

        [Fact]
        public void Job7_NextSavesBothFilesAndEnds()
        {
            Open("");
            // Next writes both files from the loaded state, so it does not need the originals to
            // still exist.
            File.Delete(Kli);
            File.Delete(User);
            Click("button_weiter");
            Assert.Equal(Installed + "5=10.0.5.1 6=10.0.6.1 7=10.0.7.1", Read(Kli, "IfConfig"));
            Assert.Equal("5 7", Read(User, "NetConfig"));
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void Job8_CloseEndsWithoutSaving()
        {
            // Snapshot taken before the form loads; null stands for a file that was missing.
            string[] before = { Text(Kli), Text(User) };
            Open("");
            Edit("10.0.5.1", "10.0.5.9");
            Click("closeme");
            Assert.True(form.IsDisposed);
            Assert.Equal(before, new[] { Text(Kli), Text(User) });
        }

        [Fact]
        public void Job9_UninstallDeletesEveryUserUnit()
        {
            // D removes units 5 and 7; the installed unit 6 moves down to 5, and the NetConfig
            // written to Uninst is empty.
            Run("D");
            Assert.Equal(Installed + "5=10.0.6.1", Read(Kli, "IfConfig"));
            Assert.Equal("", Read(Uninst, "NetConfig"));
        }

        [Fact]
        public void Job10_ReinstallRebuildsTheSavedUnitsAfterAnUninstall()
        {
            Run("D");
            Run("R");
            Assert.Equal(Installed + "5=10.0.6.1 6=10.0.5.1 7=10.0.7.1", Read(Kli, "IfConfig"));
            Assert.Equal("6 7", Read(User, "NetConfig"));
        }

        [Fact]
        public void Job11_PrepareReadsTheMediaAndSavesIntoTheStore()
        {
            string kli = Text(Kli);
            // With NetConfig 7 gone only from the media copy, the single User entry shows that P
            // reads Media, not User.
            Patch(Media, "<NetConfig>7</NetConfig>", "");
            Open("P");
            Assert.Equal(new[] { "10.0.5.1", "New" }, Texts("User"));
            Edit("New", "10.0.8.1");
            Click("button_weiter");
            Assert.Equal(Installed + "5=10.0.5.1 6=10.0.6.1 7=10.0.7.1 8=10.0.8.1", Read(KliStore, "IfConfig"));
            Assert.Equal("5 8", Read(UserStore, "NetConfig"));
            // P leaves the live KLI file untouched and keeps the store folder.
            Assert.Equal(kli, Text(Kli));
            Assert.True(Directory.Exists(@"C:\KRC_OPTION\EthernetKRLtmp\PREPNET"));
        }

        [Fact]
        public void Job12_ResumeRestoresFromTheStoreAndRemovesIt()
        {
            // The store now names only unit 7 and gives it 10.0.7.2. S adds that as unit 8 beside
            // the live 5 to 7, giving NetConfig "5 7 8".
            Patch(UserStore, "<NetConfig>5</NetConfig>", "");
            Patch(KliStore, "10.0.7.1", "10.0.7.2");
            // The folder must exist so the test can confirm that S removes it.
            Directory.CreateDirectory(@"C:\KRC_OPTION\EthernetKRLtmp");
            Run("S");
            Assert.Equal(Installed + "5=10.0.5.1 6=10.0.6.1 7=10.0.7.1 8=10.0.7.2", Read(Kli, "IfConfig"));
            Assert.Equal("5 7 8", Read(User, "NetConfig"));
            Assert.False(Directory.Exists(@"C:\KRC_OPTION\EthernetKRLtmp"));
        }

        [Theory]
        [InlineData("", Kli, null, "... In load configuration.")]
        [InlineData("D", Kli, "Unit=\"7\" IpConfigType=\"LwipStatic\"", "IpConfigType: LwipStatic not programmed.")]
        [InlineData("D", Uninst, "<NetConfig>abc</NetConfig><NetConfig>5", "Unknow Format in EthernetKRL.xml / <NetDependency><NetConfig>abc")]
        [InlineData("D", Uninst, "<NetConfig> 7 </NetConfig><NetConfig>5", "Unknow Format in EthernetKRL.xml / <NetDependency><NetConfig> 7 ")]
        public void Job13_ABrokenConfigIsLoggedOnceAndClosesWithoutSaving(string mode, string file, string broken, string fault)
        {
            // null deletes the file. Otherwise a known anchor is replaced: the NetConfig 5 entry,
            // or unit 7's IpConfigType attribute.
            if (broken == null) File.Delete(file);
            else Patch(file, broken.StartsWith("<") ? "<NetConfig>5" : "Unit=\"7\" IpConfigType=\"IpnetStatic\"", broken);
            string[] before = { Text(Kli), Text(User), Text(Uninst) };
            Run(mode);
            // Splitting on the fault text gives one extra piece per occurrence, so Single after
            // Skip(1) demands exactly one log entry.
            Assert.Single(File.ReadAllText(Log).Split(new[] { fault }, StringSplitOptions.None).Skip(1));
            Assert.Equal(before, new[] { Text(Kli), Text(User), Text(Uninst) });
        }

        [Fact]
        public void Job14_StartsAndFaultsAreAppendedToTheLog()
        {
            // The earlier content proves that the start and fault entries are appended, not
            // written over it.
            File.WriteAllText(Log, "earlier");
            File.Delete(User);
            Run("");
            Assert.Matches(@"^earlier\n\n Call paramter: Time:.*\n.*FileNotFoundException", File.ReadAllText(Log));
        }

        [Fact]
        public void Job15_TheWindowFollowsTheMouseFromTheFormTitleAndAttentionPicture()
        {
            Open("");
            foreach (Control grip in new Control[] { form, Get<Label>("label1"), Get<PictureBox>("picture_Att") })
            {
                form.Location = new Point(0, 0);
                // Grabbing at (10, 5) with the form at (0, 0) and dragging the cursor to (300,
                // 200) must move the form to (290, 195), the cursor minus the grab offset.
                Raise(grip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
                Cursor.Position = new Point(300, 200);
                Raise(grip, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
                Assert.Equal(new Point(290, 195), form.Location);
            }
        }

        [Fact]
        public void Job16_ButtonsSwapTheirPictureOnHoverPressAndLeave()
        {
            Open("");
            // Compares top-left pixels, because the button's image and the resource may be
            // different Bitmap objects.
            Func<string, Color> picture = name => ((Bitmap)typeof(Form1).Assembly.GetType("NetworkInstall.Properties.Resources")
                .GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetPixel(0, 0);
            foreach (string name in new[] { "button_weiter", "button_edit", "button_delete" })
            {
                var button = Get<Button>(name);
                // Hover, press and leave must each show their own resource image, in this order.
                foreach (var step in new[] { ("OnMouseHover", "button_over"), ("OnMouseDown", "button_press"), ("OnMouseLeave", "button_emtpy") })
                {
                    Raise(button, step.Item1, step.Item1 == "OnMouseDown" ? new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) : null);
                    Assert.Equal(picture(step.Item2), ((Bitmap)button.BackgroundImage).GetPixel(0, 0));
                }
            }
        }

        [Fact]
        public void AddressesThatDoNotParseStartWith192_168_0OrAreTakenAreRefused()
        {
            Open("");
            // Four refusals: an incomplete address, one starting with 192.168.0, one already
            // installed, and one already used by another user unit.
            foreach (var edit in new[] { ("New", "10.0.8."), ("New", "192.168.0.9"), ("New", "172.17.0.1"), ("10.0.5.1", "10.0.7.1") })
            {
                // Clearing the label makes sure each refusal sets the message again rather than
                // leaving the earlier one.
                Get<Label>("label_msg").Text = "";
                Edit(edit.Item1, edit.Item2);
                Assert.Equal("Input mismatch!", Message);
            }
            Assert.Equal(new[] { "10.0.7.1", "10.0.5.1", "New" }, Texts("User"));
            Click("button_weiter");
            Assert.Equal(Installed + "5=10.0.5.1 6=10.0.6.1 7=10.0.7.1", Read(Kli, "IfConfig"));
        }

        [Fact]
        public void ALoneNetConfigIsEmptiedAndTheNextAddFillsIt()
        {
            // Deleting both user units leaves the NetConfig element empty instead of removing it,
            // and unit 6 shifts down to 5.
            Open("");
            Select("10.0.5.1");
            Click("button_delete");
            Select("10.0.7.1");
            Click("button_delete");
            Click("button_weiter");
            Assert.Equal(Installed + "5=10.0.6.1", Read(Kli, "IfConfig"));
            Assert.Matches(@"<NetConfig>\s*</NetConfig>", File.ReadAllText(User));
            Open("");
            // After reloading, the add takes unit 6, the next above 5, and fills the empty
            // NetConfig.
            Edit("New", "10.0.8.1");
            Click("button_weiter");
            Assert.Equal("6", Read(User, "NetConfig"));
        }

        [Fact]
        public void AnUnknownIpIsShownAndCannotBeDeleted()
        {
            // An address that does not parse is shown as "unknown IP".
            Patch(Kli, "10.0.5.1", "10.0.5.x");
            Open("");
            Assert.Equal(new[] { "10.0.7.1", "unknown IP", "New" }, Texts("User"));
            Select("unknown IP");
            // Delete does nothing on that node, and the saved file keeps the unparsed address.
            Click("button_delete");
            Click("button_weiter");
            Assert.Equal(Installed + "5=10.0.5.x 6=10.0.6.1 7=10.0.7.1", Read(Kli, "IfConfig"));
            Assert.Equal("5 7", Read(User, "NetConfig"));
        }
    }
}
