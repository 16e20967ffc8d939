/*
 * Lets the user manage extra network interfaces by editing two XML files together: KLIConfig.xml,
 * whose VirtualNetworkDevice entries carry a Unit number and an Ip address, and EthernetKRL.xml,
 * whose NetConfig entries list the units this tool owns. The constructor picks load and save paths
 * from a one-letter call mode, loads both documents and fills the tree, with owned units under
 * User and every other unit under Installed. Form1_Load runs the unattended modes, which delete or
 * restore interfaces and then save and exit. In the interactive modes the user edits the tree.
 * newConfig and deletenode change both documents in step and keep _ipsLast equal to the highest
 * unit. Any failure is logged to a file and ends the run through CloseApp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using NetworkInstall.Properties;

namespace NetworkInstall
{
    public partial class Form1 : Form
    {
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);
        /// <summary>
        /// Used by showKeypad to place the on-screen keyboard window below this form.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// "New" is refused once the highest unit reaches this value. With _ipsLast starting at 4,
        /// that allows units 5 through 9, which is five added interfaces.
        /// </summary>
        private const int MaxIPs = 9;
        /// <summary>
        /// Keys into treeView.Nodes. Lookups such as Nodes[TreeKliRoot] go by node Name, so these
        /// must match the Name values set in InitializeComponent.
        /// </summary>
        private const string TreeKliRoot = "KLI";
        private const string TreeUser = "User";
        private const string TreeInstalled = "Installed";

        /// <summary>
        /// The live configuration files. They are loaded and saved in place in the default and S
        /// modes.
        /// </summary>
        private const string DToKliSystem = @"C:\KRC\ROBOTER\Config\User\Common\KLIConfig.xml";
        private const string DToUserSystem = @"C:\KRC\ROBOTER\Config\User\Common\EthernetKRL.xml";
        /// <summary>
        /// Saved copies that Form1_Load reads in mode R to rebuild interfaces.
        /// </summary>
        private const string DToKliSystemReinst = @"C:\KRC_OPTION\EthernetKRL\REINST\Internat\KLI\KLIConfig.xml";
        private const string DToUserSystemReinst = @"C:\KRC_OPTION\EthernetKRL\REINST\Internat\KLI\EthernetKRL.xml";

        /// <summary>
        /// In modes D and R the user file is loaded from here. In mode D it is also saved back
        /// here.
        /// </summary>
        private const string DToUserSystemUninst =
            @"C:\KRC_OPTION\EthernetKRL\REINST\Internat\KrcSetup\Krc\Roboter\Config\User\Common\EthernetKRL.xml";
        /// <summary>
        /// Mode P saves both documents here, and mode S reads them back. CloseApp deletes the
        /// parent EthernetKRLtmp folder at the end of a mode S run.
        /// </summary>
        private const string DToUserPrepStore = @"C:\KRC_OPTION\EthernetKRLtmp\PREPNET\EthernetKRL.xml";
        private const string DToKliPrepStore = @"C:\KRC_OPTION\EthernetKRLtmp\PREPNET\KLIConfig.xml";
        private const string DToUserPrepStoreDir = @"C:\KRC_OPTION\EthernetKRLtmp\PREPNET";
        private const string DToUserPrepStoreDirDel = @"C:\KRC_OPTION\EthernetKRLtmp";
        /// <summary>
        /// Source of the user file in mode P only.
        /// </summary>
        private const string DToUserPrepRead =
            @"D:\LANDALIA_OPT\EthernetKRL\INTERNAT\KRCSETUP\KRC\Roboter\Config\User\Common\EthernetKRL.xml";
        /// <summary>
        /// Set once in the constructor. Each WorkDir is the path a document is loaded from, and
        /// each SafeDir is where button_weiter_Click saves it. In modes R and P the two differ, so
        /// a run moves a file from one location to another.
        /// </summary>
        private readonly string _dToKliSafeDir = "";
        private readonly string _dToUserSafeDir = "";
        private readonly string _dToKliWorkDir = "";
        private readonly string _dToUserWorkDir = "";

        private const string NodeVnd = "VirtualNetworkDevice";
        private const string NodePnd = "PhysicalNetworkDevice";
        private const string NodeNc = "NetConfig";
        private const string NodeNd = "NetDependency";
        /// <summary>
        /// Template for a new device. newConfig fills Unit, Ip and Netmask on ChildNodes[0]. That
        /// works because XmlDocument drops whitespace-only text by default, which leaves IfConfig
        /// as the first child.
        /// </summary>
        private const string NodeIpNet =
            "<VirtualNetworkDevice>\n<IfConfig Name=\"virtual\" Unit=\"\" IpConfigType=\"IpnetStatic\" Ip=\"\" Netmask=\"\"/>\n <Queue Priority=\"255\" Resources=\"100\">\n  <Filter String=\"Ip\"/> </Queue></VirtualNetworkDevice>";
        /// <summary>
        /// Template for one NetConfig entry. It is appended under NetDependency when no empty entry
        /// can be reused.
        /// </summary>
        private const string NodeNc1 = "<NetConfig></NetConfig>";

        /// <summary>
        /// Units read from NetConfig entries, with _countIPs giving how many are valid. A
        /// seventeenth numeric entry throws an index error, which the inner catch in the
        /// constructor swallows, so that entry and any after it are ignored.
        /// </summary>
        private int[] _IPs = new int[16];
        /// <summary>
        /// Highest unit seen so far. Starting at 4 means new devices get unit 5 or above, even when
        /// the file holds only lower units.
        /// </summary>
        private int _ipsLast = 4;
        private int _countIPs;
        private string _callParam = "";
        /// <summary>
        /// Set by the constructor when loading fails or an unsupported IpConfigType is found.
        /// Form1_Load then exits without doing anything else.
        /// </summary>
        private bool _closeAPP;
        /// <summary>
        /// Stores the negated cursor offset inside the clicked control, used to drag the borderless
        /// window.
        /// </summary>
        private Point mouseposition;

        private XmlDocument xmlDocKli = new XmlDocument();
        private XmlDocument xmlDocUser = new XmlDocument();

        private const string DToLogFile = @"C:\KRC\ROBOTER\LOG\EthernetKRLNetwork.log";

        /// <summary>
        /// The on-screen keyboard process. Calling CloseMainWindow before Start throws, which is
        /// why every call to it sits in an empty catch.
        /// </summary>
        private Process process = new Process();

        public Form1(string par)
        {
            InitializeComponent();
            _callParam = par;

            // Marks the start of each run in the log with the mode and the time.
            string txt = "\n\n Call paramter:" + par + " Time:" + DateTime.Now.ToString() + "\n";
            logit(txt);

            try
            {
                // Only D, R, P and S are recognised. Any other value, including an empty one,
                // loads from and saves to the live files.
                switch (par)
                {
                    case "D": // Uninstall
                        _dToUserWorkDir = DToUserSystemUninst;
                        _dToUserSafeDir = DToUserSystemUninst;
                        _dToKliWorkDir = DToKliSystem;
                        _dToKliSafeDir = DToKliSystem;
                        break;
                    case "R": // ReInst
                        _dToUserWorkDir = DToUserSystemUninst;
                        _dToUserSafeDir = DToUserSystem;
                        _dToKliWorkDir = DToKliSystem;
                        _dToKliSafeDir = DToKliSystem;
                        break;
                    case "P": // Prepare at Load Time for ReInst
                        _dToUserWorkDir = DToUserPrepRead;
                        _dToUserSafeDir = DToUserPrepStore;
                        _dToKliWorkDir = DToKliSystem;
                        _dToKliSafeDir = DToKliPrepStore;
                        // Creates the folder so the final save to the prep store can succeed.
                        Directory.CreateDirectory(DToUserPrepStoreDir);
                        break;
                    case "S": // ReInst maybe not backup unStored directory ( Start With AdHoc )
                        _dToUserWorkDir = DToUserSystem;
                        _dToUserSafeDir = DToUserSystem;
                        _dToKliWorkDir = DToKliSystem;
                        _dToKliSafeDir = DToKliSystem;
                        break;
                    default: // Inst
                        _dToUserWorkDir = DToUserSystem;
                        _dToUserSafeDir = DToUserSystem;
                        _dToKliWorkDir = DToKliSystem;
                        _dToKliSafeDir = DToKliSystem;
                        break;
                }

                // A missing or malformed file lands in the outer catch, which logs the error and
                // sets _closeAPP.
                xmlDocUser.Load(_dToUserWorkDir);
                var nList = xmlDocUser.GetElementsByTagName(NodeNc);

                // Keeps only numeric entries. For example,
                // <NetConfig>5</NetConfig><NetConfig/><NetConfig>abc</NetConfig> gives _IPs[0] = 5
                // and _countIPs = 1.
                _countIPs = 0;
                foreach (XmlNode node in nList)
                {
                    string test = node.InnerText;
                    if (test.Length > 0)
                    {
                        try
                        {
                            _IPs[_countIPs] = Convert.ToInt32(test);
                            _countIPs++;
                        }
                        catch
                        {
                        }
                    }
                }

                xmlDocKli.Load(_dToKliWorkDir);

                // Each IfConfig raises _ipsLast to its unit if higher. Insert(0) places later
                // devices above earlier ones, so the designer's "New" node stays last under User.
                XmlNodeList nodes = xmlDocKli.GetElementsByTagName(NodeVnd);
                foreach (XmlNode node in nodes)
                {
                    foreach (XmlNode childrenNode in node.ChildNodes)
                    {
                        if (childrenNode.Name == "IfConfig")
                        {
                            // A missing Unit or a non-numeric Unit throws here, and the outer
                            // catch then aborts the whole load.
                            string UnitStr = childrenNode.Attributes["Unit"].Value;
                            int x = Convert.ToInt32(UnitStr);
                            if (x > _ipsLast)
                                _ipsLast = x;

                            bool gefunden = false;
                            for (int d = 0; d < _countIPs; d++)
                            {
                                if (x == _IPs[d])
                                {
                                    string conf = childrenNode.Attributes["IpConfigType"].InnerText;
                                    switch (conf)
                                    {
                                        case "IpnetStatic":
                                            treeView.Nodes[TreeKliRoot].Nodes[TreeUser].Nodes.Insert(0, getIP(childrenNode));
                                            break;
                                        default:
                                            // Marks the run to end but keeps scanning. The entry
                                            // is still counted as found, so it appears under
                                            // neither branch.
                                            logit("IpConfigType: " + conf + " not programmed. Knows: LwipStatic, IpnetStatic");
                                            _closeAPP = true;
                                            break;
                                    }
                                    gefunden = true;
                                    break;
                                }
                            }
                            // Units not listed in EthernetKRL.xml are shown under Installed, where
                            // edittext and deletenode refuse to act.
                            if (!gefunden)
                            {
                                treeView.Nodes[TreeKliRoot].Nodes[TreeInstalled].Nodes.Insert(0, getIP(childrenNode));
                            }
                        }
                    }
                }

                treeView.Nodes[TreeKliRoot].ExpandAll();
                treeView.Select();
            }
            catch (Exception exc)
            {
                string failure = exc.ToString() + "... In load configuration.";
                logit(failure);
                _closeAPP = true;
            }
        }

        /// <summary>
        /// In mode P and the default mode this does nothing, and the form stays open for editing.
        /// D, R and S finish by saving and exiting.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (!_closeAPP)
            {
                try
                {
                    switch (_callParam)
                    {
                        case "D":
                            // GetElementsByTagName returns a live list, so Count drops as entries
                            // are removed. Each pass must remove the first entry, or the loop
                            // never ends. When only one entry is left, deletenode empties it, and
                            // the next pass removes it through the else branch. An entry that
                            // deletenode leaves in place is an unknown format.
                            var nc = xmlDocUser.GetElementsByTagName(NodeNc);
                            while (nc.Count > 0)
                            {
                                if ((nc.Item(0).InnerText != null) && (nc.Item(0).InnerText != ""))
                                {
                                    try
                                    {
                                        int delIndex = Convert.ToInt32(nc.Item(0).InnerText);
                                        XmlNode delNode = nc.Item(0);
                                        deletenode(delIndex, "");
                                        if ((nc.Item(0) == delNode) && (delNode.InnerText != ""))
                                            throw new FormatException();
                                    }
                                    catch
                                    {
                                        logit("Unknow Format in EthernetKRL.xml / <NetDependency><NetConfig>" +
                                              nc.Item(0).InnerText);
                                        CloseApp();
                                        return;
                                    }

                                }
                                else
                                {
                                    nc.Item(0).ParentNode.RemoveChild(nc.Item(0));
                                }
                            }
                            // Saves the emptied configuration and exits.
                            button_weiter_Click(sender, e);
                            break;
                        case "R":
                        case "S":
                            // Mode R reads the reinstall copies. Mode S reads the prep store that
                            // an earlier mode P run wrote.
                            XmlDocument xmlDocKliPrepInst = new XmlDocument();
                            XmlDocument xmlDocUserPrepInst = new XmlDocument();
                            if (_callParam == "R")
                            {
                                xmlDocKliPrepInst.Load(DToKliSystemReinst);
                                xmlDocUserPrepInst.Load(DToUserSystemReinst);
                            }
                            else
                            {
                                // from startup window skip to reinst
                                xmlDocKliPrepInst.Load(DToKliPrepStore);
                                xmlDocUserPrepInst.Load(DToUserPrepStore);
                            }

                            XmlNodeList vndNode = xmlDocKliPrepInst.GetElementsByTagName(NodeVnd);

                            // Rebuilds each interface recorded in the saved files on top of the
                            // current KLIConfig. Restored devices get new unit numbers after
                            // _ipsLast, not their saved ones. Entries that are not numbers are
                            // skipped.
                            XmlNodeList dependencyNodeNc = xmlDocUserPrepInst.GetElementsByTagName(NodeNc);
                            foreach (XmlNode dndL0 in dependencyNodeNc)
                            {
                                // An empty entry leaves i at 0, so it restores a saved device with
                                // unit 0 if one exists.
                                int i = 0;
                                try
                                {
                                    if (dndL0.InnerText != "")
                                    {
                                        i = Convert.ToInt32(dndL0.InnerText);
                                    }
                                }
                                catch
                                {
                                    continue;
                                }
                                foreach (XmlNode nodeVndL1 in vndNode)
                                {
                                    foreach (XmlNode nodeVndL2 in nodeVndL1.ChildNodes)
                                    {
                                        // The break below ends only the scan of this device's
                                        // children. Another saved device with the same unit is
                                        // still restored.
                                        if ((nodeVndL2.Name == "IfConfig") &&
                                            (nodeVndL2.Attributes["Unit"].Value == i.ToString()))
                                        {
                                            // A fresh document is needed for each device, because
                                            // newConfig may reload the one it receives with the
                                            // NetConfig template.
                                            XmlDocument doc = new XmlDocument();
                                            string IpNew = getIP(nodeVndL2);
                                            string MaskNew = nodeVndL2.Attributes["Netmask"].InnerText;
                                            string conf = nodeVndL2.Attributes["IpConfigType"].InnerText;
                                            switch (conf)
                                            {
                                                case "IpnetStatic":
                                                    doc.Load(new StringReader(NodeIpNet));
                                                    break;
                                                default:
                                                    logit("IpConfigType:" + conf +
                                                          "not programmed. Knows: LwipStatic, IpnetStatic");
                                                    CloseApp();
                                                    break;
                                            }
                                            // The restored device takes ++_ipsLast as its unit,
                                            // and the saved address and netmask.
                                            newConfig(IpNew, MaskNew, doc);
                                            break;
                                        }
                                    }
                                }
                            }
                            button_weiter_Click(sender, e);
                            break;
                    }
                }
                catch (Exception exc)
                {
                    logit(exc.ToString());
                    CloseApp();
                }
            }
            else
            {
                CloseApp();
            }
        }

        private void treeView_DoubleClick(object sender, EventArgs e)
        {
            edittext();
        }

        private void button_edit_Click(object sender, EventArgs e)
        {
            edittext();
        }

        private void button_delete_Click(object sender, EventArgs e)
        {
            deletenode(sender, e);
        }

        /// <summary>
        /// These three handlers swap the background image of the button that raised the event. They
        /// suit only Button senders, because of the cast.
        /// </summary>
        private void MouseDown_(object sender, MouseEventArgs e)
        {
            Button btn = (Button)sender;
            btn.BackgroundImage = Resources.button_press;
        }

        private void MouseHover_(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            btn.BackgroundImage = Resources.button_over;
        }

        private void MouseLeave_(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            btn.BackgroundImage = Resources.button_emtpy;
        }

        private void closeme_Click(object sender, EventArgs e)
        {
            CloseApp();
        }

        /// <summary>
        /// Saves the KLI file first. If that save throws, the user file is not written. On every
        /// path the application exits.
        /// </summary>
        private void button_weiter_Click(object sender, EventArgs e)
        {
            try
            {
                xmlDocKli.Save(_dToKliSafeDir);
                xmlDocUser.Save(_dToUserSafeDir);
            }
            catch (Exception exc)
            {
                logit(exc.ToString() + "\nsave operation failed!");
                CloseApp();
            }
            CloseApp();
        }

        /// <summary>
        /// Validates the typed address. It either creates a device for a "New" node or rewrites the
        /// Ip of the device shown by the edited node.
        /// </summary>
        private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // Edit mode is switched off again, so labels can only be edited after edittext
                // turns it on.
                treeView.LabelEdit = false;
                // Label is null when the user cancels or leaves the text unchanged, and then
                // nothing is done.
                if (e.Label != null)
                {
                    IPAddress o;
                    bool inputok = IPAddress.TryParse(e.Label, out o);
                    // This is a text-prefix test on the raw input, applied after parsing.
                    if (e.Label.StartsWith("192.168.0"))
                        inputok = false;
                    if (inputok)
                    {
                        // Rejects an address any device already uses. The comparison uses the
                        // parsed address in its normalised text form.
                        foreach (XmlNode nodeL1 in xmlDocKli.GetElementsByTagName(NodeVnd))
                        {
                            if (!inputok) break;
                            foreach (XmlNode nodeL2 in nodeL1.ChildNodes)
                            {
                                if ((nodeL2.Name == "IfConfig") &&
                                    (nodeL2.Attributes["Ip"].Value == o.ToString()))
                                {
                                    inputok = false;
                                }
                            }
                        }
                    }

                    if (inputok)
                    {
                        // After the device is created, a fresh "New" node is added so another
                        // device can be entered.
                        if (e.Node.Text == "New")
                        {
                            string IpNew = o.ToString();
                            XmlDocument doc = new XmlDocument();
                            if (e.Node.Parent.Name == TreeUser)
                            {
                                doc.Load(new StringReader(NodeIpNet));
                            }
                            else
                            {
                                logit("doc load failed whiled add node.");
                                CloseApp();
                            }

                            // New devices always get netmask ffffff00.
                            newConfig(IpNew, "ffffff00", doc);
                            e.Node.Parent.Nodes.Add("New");
                        }
                        else
                        {
                            // Finds the device by the node's old text. A node showing "unknown IP"
                            // matches nothing, so no device changes.
                            foreach (XmlNode nodeL1 in xmlDocKli.GetElementsByTagName(NodeVnd))
                            {
                                foreach (XmlNode nodeL2 in nodeL1.ChildNodes)
                                {
                                    if ((nodeL2.Name == "IfConfig") &&
                                        (nodeL2.Attributes["Ip"].Value == e.Node.Text))
                                    {
                                        nodeL2.Attributes["Ip"].Value = o.ToString();
                                    }
                                }
                            }
                        }
                        // The edit is cancelled and the text set by hand, so the tree shows the
                        // normalised address. Red marks nodes changed in this run.
                        e.CancelEdit = true;
                        e.Node.Text = o.ToString();
                        e.Node.ForeColor = Color.Red;
                    }
                    else
                    {
                        e.CancelEdit = true;

                        picture_Att.Visible = true;
                        // timer1 fires once after 2000 ms and restores the normal message.
                        timer1.Start();
                        label_msg.Text = "Input mismatch!";
                    }
                }
            }
            catch (Exception exc)
            {
                logit(exc.ToString() + "\n...after labeledit.");
                CloseApp();
            }
            try
            {
                // Closes the on-screen keyboard once editing ends, whether the input was accepted
                // or not.
                process.CloseMainWindow();
            }
            catch
            {
            }
        }

        private void MainFormMouseDown(object sender, MouseEventArgs e)
        {
            // Negating the offset lets the move handler add it to the screen cursor. For example,
            // a click at (10, 5) with the cursor later at (300, 200) puts the form at (290, 195).
            // The offset is inside the control that was clicked, which is the form itself only for
            // the form's own handler.
            mouseposition = new Point(-e.X, -e.Y);
        }

        private void MainFormMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point mousepos = Control.MousePosition;
                mousepos.Offset(mouseposition.X, mouseposition.Y);
                Location = mousepos;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer a one-shot.
            timer1.Stop();
            picture_Att.Visible = false;
            label_msg.Text = "Modify Network to get Ethernet support";
        }

        private void showKeypad()
        {
            try
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.FileName = @"c:\windows\system32\osk.exe";
                process.StartInfo.Arguments = "";
                process.StartInfo.WorkingDirectory = @"c:\";
                process.Start();
                process.WaitForInputIdle();
                // Flags 0x0044 are SWP_SHOWWINDOW and SWP_NOZORDER, so the insert-after handle is
                // ignored. The window is shown 300 pixels below the form's top, 600 by 200 pixels.
                // Any failure is swallowed, and editing goes on without the keyboard.
                SetWindowPos(process.MainWindowHandle, Handle, Left, Top + 300, 600, 200, 0x0044);
            }
            catch
            {
            }
        }

        private void CloseApp()
        {
            try
            {
                process.CloseMainWindow();
            }
            catch
            {
            }

            // The prep store is needed only until a mode S run has used it, so the whole temporary
            // tree is removed.
            if (_callParam == "S")
            {
                try
                {
                    Directory.Delete(DToUserPrepStoreDirDel, true);
                }
                catch
                {
                }
            }
            Application.Exit();


        }

        private void edittext()
        {
            try
            {
                // Only children of User can be edited. This covers both the "New" node and the
                // owned devices.
                if ((treeView.SelectedNode != null) && (treeView.SelectedNode.Level != 0) &&
                    (treeView.SelectedNode.Parent.Name == TreeUser))
                {
                    // Adding is refused once _ipsLast reaches MaxIPs. Renaming an existing device
                    // is still allowed.
                    if ((treeView.SelectedNode.Text == "New") && (_ipsLast >= MaxIPs))
                    {
                        timer1.Start();
                        picture_Att.Visible = true;
                        label_msg.Text = "Limit reached!";
                        return;
                    }
                    showKeypad();
                    treeView.LabelEdit = true;
                    treeView.SelectedNode.BeginEdit();
                }
            }
            catch (Exception exc)
            {
                logit(exc.ToString() + "\n edittext");
                CloseApp();
            }
        }

        private void deletenode(object sender, EventArgs e)
        {
            IPAddress ipaddress;
            // Only nodes whose text parses as an address can be deleted, which excludes "New" and
            // "unknown IP". The Parent check is never reached for the root, because "KLI" does not
            // parse.
            if ((treeView.SelectedNode != null) &&
                (IPAddress.TryParse(treeView.SelectedNode.Text, out ipaddress)) &&
                (treeView.SelectedNode.Parent.Name == TreeUser))
            {
                // Passes unit 0 because deletenode looks the unit up from the address.
                deletenode(0, treeView.SelectedNode.Text);
                treeView.SelectedNode.Remove();
            }
        }

        /// <summary>
        /// Deletes by address when IP is non-empty, and by unit when IP is empty. It removes the
        /// device and its NetConfig entry, then closes the gap in the unit numbers in both
        /// documents.
        /// </summary>
        private void deletenode(int iDeleteUnit, string IP)
        {
            try
            {
                XmlNode nodel1tmp = null;
                string iDeleteUnitStr = iDeleteUnit.ToString();
                // remove from KLIConfig.xml    
                foreach (XmlNode nodel1 in xmlDocKli.GetElementsByTagName(NodeVnd))
                {
                    foreach (XmlNode nodel2 in nodel1.ChildNodes)
                    {
                        if (nodel2.Name == "IfConfig")
                        {
                            if ((nodel2.Attributes["Ip"].Value == IP) && (IP != ""))
                            {
                                nodel1tmp = nodel1;
                                iDeleteUnitStr = nodel2.Attributes["Unit"].Value;
                                iDeleteUnit = Convert.ToInt32(iDeleteUnitStr);
                                break;
                            }
                            if ((nodel2.Attributes["Unit"].Value == iDeleteUnitStr) && (IP == ""))
                            {
                                nodel1tmp = nodel1;
                                break;
                            }
                        }
                    }
                    if (nodel1tmp != null) break;
                }
                if (nodel1tmp != null)
                    nodel1tmp.ParentNode.RemoveChild(nodel1tmp);
                else logit("delete node failed in KLIConfig.xml");

                // remove from EthernetKRL.xml
                nodel1tmp = null;
                // A last remaining entry is emptied, not removed. That keeps an element that
                // newConfig can fill again later.
                if (xmlDocUser.GetElementsByTagName(NodeNc).Count == 1)
                {
                    xmlDocUser.GetElementsByTagName(NodeNc).Item(0).InnerText = "";
                }
                else
                {
                    foreach (XmlNode nodeUserL3 in xmlDocUser.GetElementsByTagName(NodeNc))
                    {
                        if (nodeUserL3.InnerText == iDeleteUnitStr)
                        {
                            nodel1tmp = nodeUserL3;
                            break;
                        }
                    }
                    if (nodel1tmp != null)
                        nodel1tmp.ParentNode.RemoveChild(nodel1tmp);
                    else logit("delete node failed in EthernetKRL.xml");
                }

                // update unit numbers
                foreach (XmlNode nodel1 in xmlDocKli.GetElementsByTagName(NodeVnd))
                {
                    foreach (XmlNode nodel2 in nodel1.ChildNodes)
                    {
                        if (nodel2.Name == "IfConfig")
                        {
                            // For example, deleting unit 6 from units 5, 6, 7 and 8 leaves units
                            // 5, 6 and 7, with the old 7 and 8 each lowered by one.
                            int x = Convert.ToInt32(nodel2.Attributes["Unit"].Value);
                            if (x > iDeleteUnit)
                            {
                                nodel2.Attributes["Unit"].Value = (x - 1).ToString();
                                // Ends the scan of this device's children once its IfConfig is
                                // handled.
                                break;
                            }

                        }
                    }
                }
                // Applies the same shift to the unit list in the user file. Empty and non-numeric
                // entries stay as they are.
                foreach (XmlNode nodeUserL3 in xmlDocUser.GetElementsByTagName(NodeNc))
                {
                    try
                    {
                        if (nodeUserL3.InnerText != "")
                        {
                            int x = Convert.ToInt32(nodeUserL3.InnerText);
                            if (x > iDeleteUnit)
                                nodeUserL3.InnerText = (x - 1).ToString();
                        }
                    }
                    catch
                    {
                    }
                }
                // This keeps _ipsLast equal to the highest unit still in use, because the
                // renumbering above removed exactly one number.
                _ipsLast--;
            }
            catch (Exception exc)
            {
                logit(exc.ToString() + "\n deletenode");
                CloseApp();
            }
        }

        /// <summary>
        /// Gives the new device the next unit after _ipsLast. With the default of 4, the first
        /// device added is unit 5. The device is appended under the first PhysicalNetworkDevice,
        /// and its unit is recorded in EthernetKRL.xml.
        /// </summary>
        private void newConfig(string IpNew, string MaskNew, XmlDocument doc)
        {
            XmlNode nodel1tmp = doc.FirstChild;
            // doc.FirstChild is VirtualNetworkDevice because the template has no XML declaration.
            nodel1tmp.ChildNodes[0].Attributes["Unit"].Value = (++_ipsLast).ToString();
            nodel1tmp.ChildNodes[0].Attributes["Ip"].Value = IpNew;
            nodel1tmp.ChildNodes[0].Attributes["Netmask"].Value = MaskNew;

            XmlNode newNodel1 = xmlDocKli.ImportNode(nodel1tmp, true);
            // Appends under the first PhysicalNetworkDevice. If the file has none, this throws,
            // and the caller's catch logs the error and exits.
            xmlDocKli.GetElementsByTagName(NodePnd).Item(0).AppendChild(newNodel1);

            bool setInnerTxt = false;
            // Writes the new unit into empty entries, such as one left by deletenode. This is how
            // a single entry gets reused.
            foreach (XmlNode nodeUserL3 in xmlDocUser.GetElementsByTagName(NodeNc))
            {
                if (nodeUserL3.InnerText == "")
                {
                    nodeUserL3.InnerText = _ipsLast.ToString();
                    setInnerTxt = true;
                }
            }

            if (!setInnerTxt)
            {
                // Reuses the caller's document to build a NetConfig entry when no empty entry was
                // found.
                doc.Load(new StringReader(NodeNc1));
                nodel1tmp = doc.FirstChild;
                nodel1tmp.InnerText = _ipsLast.ToString();
                XmlNode newNodeUser = xmlDocUser.ImportNode(nodel1tmp, true);
                xmlDocUser.GetElementsByTagName(NodeNd)[0].AppendChild(newNodeUser);
            }
        }

        /// <summary>
        /// Returns the Ip attribute, or the text "unknown IP" when it does not parse. A missing Ip
        /// attribute throws.
        /// </summary>
        private string getIP(XmlNode cd)
        {
            string result = cd.Attributes.GetNamedItem("Ip").InnerText;
            IPAddress o;
            bool isIP = IPAddress.TryParse(result, out o);
            return isIP ? result : @"unknown IP";
        }

        private void logit(string txt)
        {
            // Appends without adding a newline, so callers add their own line breaks.
            File.AppendAllText(DToLogFile, txt);
        }
    }
}
