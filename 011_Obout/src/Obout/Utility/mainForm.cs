/*
 * Runs the bundled examples in a browser and installs the control libraries into the Visual Studio
 * toolbox. Loading the form rewrites the root examples.xml with the startup folder, then takes the
 * window title from its Title attribute. The examples button starts a local development web
 * server, falling back through several executable locations and then to an IIS virtual directory,
 * writes a path file per component and opens the browser. The toolbox button waits until no devenv
 * process runs, then drives ToolboxInstaller and reports its outcome. The form title doubles as
 * the toolbox tab name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.DirectoryServices;
using Setup;
using ToolboxManager;
using System.Threading;

namespace Obout.Utility
{
	public partial class mainForm : Form
	{
		/// <summary>
		/// Created anew on each toolbox install click, with this form subscribed to its error
		/// event.
		/// </summary>
		private ToolboxInstaller _Installer;
		/// <summary>
		/// Set by _Installer_ErrorOccured during Execute and read afterwards so the success message
		/// is not shown on top of an error already reported.
		/// </summary>
		private bool errorOccured;

		public mainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The root path is written before the document is read. If examples.xml is missing or has
		/// no Title attribute, the catch keeps a fixed default title.
		/// </summary>
		private void mainForm_Load(object sender, EventArgs e)
		{
			String xmlPath = Path.Combine(Application.StartupPath, "examples.xml");

			// update obout root path
			UpdateRootXmlPath(xmlPath);

			XmlDocument doc = new XmlDocument();

			try
			{
				doc.Load(xmlPath);
				this.Text = doc.DocumentElement.Attributes["Title"].Value;
			}
			catch
			{
				this.Text = "oboutSuite for ASP.NET";
			}

			tipDemo.SetToolTip(btnDemoSamples, "Launch locally installed samples demo.");
			tipVS.SetToolTip(btnVSInstall, "Create new tab for obout components in \nVisual Studio(2005,2008 & 2010) toolbox.");
		}

		/// <summary>
		/// The port lies in 8080..9079 because Next(1000) returns 0..999. For example, 437 gives
		/// 8517. The same port goes into the server arguments and the browser URL.
		/// </summary>
		private void btnDemoSamples_Click(object sender, EventArgs e)
		{
			Random rand = new Random();
			int port = rand.Next(1000);
			port += 8080;

			string path = Application.StartupPath;
			bool running = true;
			bool isIIS = false;

			string webDevPath;

			//startup demo on a local web server; if not found, IIS demo will be displayed
			try
			{
				// Each fallback runs only when the previous Start throws, for example because the
				// executable does not exist. The IIS branch runs only if all four attempts fail.
				try
				{
					webDevPath = string.Format("{0}\\Microsoft Shared\\DevServer\\9.0\\webdev.webserver.exe", Environment.GetEnvironmentVariable("CommonProgramFiles"));

					Process t0 = new Process();
					ProcessStartInfo si0 = new ProcessStartInfo(webDevPath);
					// The empty /vpath serves the startup folder at the site root, which matches
					// the "/Default.aspx" URL opened later.
					si0.Arguments = "/port:" + port.ToString() + " /path:\"" + path + "\" /vpath:";
					si0.UseShellExecute = false;
					si0.CreateNoWindow = true;
					t0.StartInfo = si0;
					t0.Start();
				}
				catch (Exception )
				{
					try
					{
						webDevPath = string.Format("{0}\\Microsoft Shared\\DevServer\\10.0\\WebDev.WebServer20.exe", Environment.GetEnvironmentVariable("CommonProgramFiles"));

						Process t0 = new Process();
						ProcessStartInfo si0 = new ProcessStartInfo(webDevPath);
						si0.Arguments = "/port:" + port.ToString() + " /path:\"" + path + "\" /vpath:";
						si0.UseShellExecute = false;
						si0.CreateNoWindow = true;
						t0.StartInfo = si0;
						t0.Start();
					}
					catch (Exception )
					{
						// on x64 systems, comonProgramFiles goes to Program Files (x86)
						try
						{
							webDevPath = string.Format("{0}\\Microsoft Shared\\DevServer\\10.0\\WebDev.WebServer20.exe", Environment.GetEnvironmentVariable("CommonProgramFiles"));

							// For example, "C:\Program Files\Common Files" becomes "C:\Program
							// Files (x86)\Common Files".
							webDevPath = webDevPath.Replace("Program Files", "Program Files (x86)");

							Process t0 = new Process();
							ProcessStartInfo si0 = new ProcessStartInfo(webDevPath);
							si0.Arguments = "/port:" + port.ToString() + " /path:\"" + path + "\" /vpath:";
							si0.UseShellExecute = false;
							si0.CreateNoWindow = true;
							t0.StartInfo = si0;
							t0.Start();
						}
						catch (Exception )
						{
							// -- Try Express
							webDevPath = string.Format("{0}\\Microsoft.NET\\Framework\\v2.0.50727\\webdev.webserver.exe", Environment.GetEnvironmentVariable("windir"));

							Process t0 = new Process();
							ProcessStartInfo si0 = new ProcessStartInfo(webDevPath);
							si0.Arguments = "/port:" + port.ToString() + " /path:\"" + path + "\" /vpath:";
							si0.UseShellExecute = false;
							si0.CreateNoWindow = true;
							t0.StartInfo = si0;
							t0.Start();
						}
					}
				}
			}
			catch (Exception )
			{
				//try IIS
				try
				{
					DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC/1/Root");

					// check to see if oboutsuite already exists
					root.RefreshCache();

					DirectoryEntry vDir = null;
					// Find throws when the directory is absent. The empty catch leaves vDir null
					// so the else branch creates it.
					try
					{

						// oboutsuite exists, (path will be updated)
						vDir = root.Children.Find("oboutsuite", "IIsWebVirtualDir");
					}
					catch (Exception ) { }


					if (vDir != null)
					{
						vDir.Properties["Path"][0] = path;
					}
					else
					{
						// create oboutsuite virtual folder in IIS
						vDir = root.Children.Add("oboutsuite", "IIsWebVirtualDir");
						vDir.Properties["Path"][0] = path;
					}

					// Both entries are committed before AppCreate is invoked on the virtual
					// directory.
					vDir.CommitChanges();
					root.CommitChanges();

					//set to html handler to be asp.net handler
					vDir.Invoke("AppCreate", true);
					vDir.Close();
					root.Close();

					// if able to open virtual directory in I.I.S then assume it is running and create
					// execution thread for asp.net config (compile web.config files)
					// ** This will continue to try to execute until I.I.S sets it as: [IIsWebVirtualDir & STATUS: Running] **
					IISHelper iishelper = new IISHelper();
					iishelper.DoAspnetRegistration(vDir.Path, "2.0.50727");
					// Set only when every IIS step above returned without throwing. It selects the
					// IIS URL and the shorter wait below.
					isIIS = true;
				}
				catch (Exception exWinAspNet)
				{
					MessageBox.Show("To run the examples, you need to have Visual Studio, Web Developer Express or IIS installed.", "obout software inc");
					// Clearing this skips both the path files and the browser launch.
					running = false;
				}
			}

			// open browser to running web server site...
			if (running)
			{

				//if retrieving in xml wasn't working before this hack, we're going to clear the file and
				//just re-save it.
				CreateXMLFile("");
				// The empty name writes the startup folder itself. Each later call writes
				// "<component>\examples.xml" holding "<startup>\<component>". Paths are relative
				// to the startup folder.
				CreateXMLFile("AJAXPage");
				CreateXMLFile("ASPTreeView");
				CreateXMLFile("Calendar");
				CreateXMLFile("ColorPicker");
				CreateXMLFile("Combobox");
				CreateXMLFile("EasyMenu");
				CreateXMLFile("Editor");
				CreateXMLFile("FileUploadProgress");
                CreateXMLFile("Flyout");
				CreateXMLFile("Grid");
				CreateXMLFile("Scheduler");
				CreateXMLFile("Show");
				CreateXMLFile("SlideMenu");
				CreateXMLFile("Splitter");
				CreateXMLFile("SuperButton");
				CreateXMLFile("TextMenu");
				CreateXMLFile("TreeDB");
				CreateXMLFile("Window");

				// The development server gets four seconds to start; the IIS site already exists,
				// so one second is allowed.
				if (!isIIS)
				{
                    // give browser server time to startup
					Thread.Sleep(4000);
					OpenUrl("http://localhost:" + port.ToString() + "/Default.aspx");
				}
				else
				{
					Thread.Sleep(1000);
					OpenUrl("http://localhost/oboutsuite/Default.aspx");
				}

			}
		}

		/// <summary>
		/// Expects the first child of the root to be a text node. Any other node makes the cast
		/// throw, and the whole update is silently skipped. Appending an existing child only moves
		/// it to the end.
		/// </summary>
		private static void UpdateRootXmlPath(string xmlPath)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(xmlPath);

				XmlElement docElement = doc.DocumentElement;

				XmlText srcElementValue;

				if (docElement.ChildNodes.Count == 0)
				{
					srcElementValue = doc.CreateTextNode(Application.StartupPath);
				}
				else
				{
					srcElementValue = (XmlText)docElement.ChildNodes[0];
					srcElementValue.Value = Application.StartupPath;
				}

				docElement.AppendChild(srcElementValue);
				doc.Save(xmlPath);
			}
			catch (Exception ) { }
		}

		/// <summary>
		/// For sComponent "Grid" this saves "Grid\examples.xml" with a path element containing
		/// "&lt;startup&gt;\Grid". Save failures, such as a missing folder, are ignored.
		/// </summary>
		private static void CreateXMLFile(string sComponent)
		{
			XmlDocument doc = new XmlDocument();

			XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
			doc.AppendChild(docNode);

			XmlElement element1 = doc.CreateElement("", "path", "");

			XmlText text1 = doc.CreateTextNode(Application.StartupPath + (sComponent != string.Empty ? "\\" + sComponent : ""));

			element1.AppendChild(text1);
			doc.AppendChild(element1);

			try
			{
				doc.Save(Path.Combine(Application.StartupPath, (sComponent != string.Empty ? sComponent + "\\" : "") + "examples.xml"));
			}
			catch (Exception ) { }
		}

		private void btnVSInstall_Click(object sender, EventArgs e)
		{
			// The button stays disabled with a wait cursor until one of the exits below calls
			// ResetState(true).
			ResetState(false);

			// we need to make sure there isn't a visual studio instance running, or else the tabs are quickly
			// deleted and then quickly created, resulting in ~3-5 empty tabs after install.
			bool kill = true;
			// Retry loops back and checks the process list again. Cancel, or an exception while
			// listing processes, leaves the method.
			while (kill)
			{
				try
				{
					Process[] vsList = Process.GetProcessesByName("devenv");
					if (vsList.Length > 0)
					{

						DialogResult result = MessageBox.Show("Please close all instances of Visual Studio before continuing.", "Obout Software Inc", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
						if (result == DialogResult.Retry)
							continue;
						else
						{
							ResetState(true);
							return;
						}
					}
					else
					{
						kill = false;
						break;
					}

				}
				catch { ResetState(true); return; }
			}

			// determine if we can locate obout(suite) controls.
			string binFolder = Path.Combine(Application.StartupPath, @"bin");
			if (!Directory.Exists(binFolder))
			{
				MessageBox.Show("Could not find the bin directory with obout controls.", "Installation Aborted", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ResetState(true);
				return;
			}

			try
			{
				MessageBox.Show("Toolbox installation may take up to 1 minute.  Please be patient.",
					"Obout Software Inc", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// The form title becomes the toolbox tab name and the name of the folder the
				// libraries are copied into.
				errorOccured = false;
				_Installer = new ToolboxInstaller(this.Text, binFolder);
				_Installer.ErrorOccured += new ToolboxInstallerEventHandler(_Installer_ErrorOccured);
				// Runs synchronously on the UI thread. Errors raised during it reach
				// _Installer_ErrorOccured before the checks below.
				_Installer.Execute();
				_Installer.Dispose();

				// A denied-access outcome takes precedence and gets its own message. When
				// errorOccured is set, the handler has already shown the message, so nothing more
				// is displayed.
				if (_Installer.UnAuthorizedAccess)
				{
					MessageBox.Show("Local administrator privileges are required to install obout controls into Visual Studio toolbox.",
					"Installation Aborted", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else if (!errorOccured)
				{
					MessageBox.Show("Obout controls installed successfully.", "Obout Software Inc", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				ResetState(true);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Installation Aborted", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ResetState(true);
				return;
			}
		}

		/// <summary>
		/// true restores the arrow cursor and re-enables the toolbox button; false disables it and
		/// shows the wait cursor.
		/// </summary>
		private void ResetState(bool enable)
		{
			if (enable)
			{
				this.Cursor = System.Windows.Forms.Cursors.Arrow;
				btnVSInstall.Enabled = true;
			}
			else
			{
				btnVSInstall.Enabled = false;
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			}
		}

		/// <summary>
		/// Records the failure for btnVSInstall_Click and shows the installer's message
		/// immediately.
		/// </summary>
		private void _Installer_ErrorOccured(object sender, ToolboxInstallerEventArgs e)
		{
			errorOccured = true;
			MessageBox.Show(e.Message, "Installation Aborted", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

        /// <summary>
        /// Marks the link visited and opens its site in the default browser.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel1.LinkVisited = true;
            OpenUrl("http://www.obout.example");
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel2.LinkVisited = true;
            OpenUrl("http://obout.example/inc/support.aspx");
        }

        /// <summary>
        /// Opens the URL in the default browser. Mono on Linux can't open a URL through
        /// Process.Start and throws; there xdg-open opens it.
        /// </summary>
        private static void OpenUrl(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Win32Exception)
            {
                System.Diagnostics.Process.Start("xdg-open", url);
            }
        }
    }
}
