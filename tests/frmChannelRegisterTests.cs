using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Calsaria._00_CLASS;
using Calsaria._06_CONFIG;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calsaria.Tests
{
    /// <summary>
    /// Drives the dialog as the program shows it, against the SQL Server stand-in; a timer answers each modal box.
    /// </summary>
    public class frmChannelRegisterTests
    {
        private static readonly SqlServerStub Server = StartServer();
        private readonly frmChannelRegister frm = new frmChannelRegister();
        private readonly List<string> boxes = new List<string>();

        public frmChannelRegisterTests()
        {
            ProgramDatabase.MssqlConncetion.ConnectionString = "Data Source=127.0.0.1," + Server.Port + ";User ID=sa;Password=sa";
        }

        private static SqlServerStub StartServer()
        {
            SqlServerStub server = new SqlServerStub(0);
            server.Start();
            return server;
        }

        private Control Find(string name)
        {
            return this.frm.Controls.Find(name, true)[0];
        }

        private void Click(string name)
        {
            ((Button)this.Find(name)).PerformClick();
        }

        private bool Registered(string id)
        {
            lock (Server.Channels)
            {
                return Server.Channels.Any(c => c["@KakaoID"] == id);
            }
        }

        /// <summary>
        /// Shows the dialog and runs the steps one a tick; None when the dialog was still open after them.
        /// A timer's tick does not come again while it runs, so a second timer answers the boxes that a step opens.
        /// </summary>
        private DialogResult Show(params Action[] steps)
        {
            Queue<Action> queue = new Queue<Action>(steps);
            bool leftOpen = false;
            using (Timer answer = new Timer { Interval = 100 })
            using (Timer step = new Timer { Interval = 100 })
            {
                answer.Tick += (sender, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != this.frm && f.Modal);
                    if (box != null)
                    {
                        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        this.boxes.Add(text != null ? (string)text.GetValue(box) : box.Controls[0].Text);
                        box.DialogResult = DialogResult.OK;
                        box.Close();
                    }
                };
                step.Tick += (sender, e) =>
                {
                    if (queue.Count > 0)
                    {
                        queue.Dequeue()();
                    }
                    else if (this.frm.DialogResult == DialogResult.None)
                    {
                        leftOpen = true;
                        this.frm.Close();
                    }
                };
                answer.Start();
                step.Start();
                DialogResult result = this.frm.ShowDialog();
                return leftOpen ? DialogResult.None : result;
            }
        }

        [Fact]
        public void CancelClosesTheDialog()
        {
            Assert.Equal(DialogResult.Cancel, this.Show(() => this.Click("btnCancel")));
        }

        [Fact]
        public void DuplicateCheckClearsARegisteredIdAndPassesAFreeOne()
        {
            lock (Server.Channels)
            {
                Server.Channels.Add(new Dictionary<string, string> { { "@KakaoID", "taken-id" } });
            }
            string takenText = null;
            bool takenOK = true, freeOK = false, freeBox = true, freeButton = true;
            this.Show(
                () =>
                {
                    this.Find("txtKakakoID").Text = "taken-id";
                    this.Click("btnDuplicate");
                    takenText = this.Find("txtKakakoID").Text;
                    takenOK = this.Find("btnOK").Enabled;
                },
                () =>
                {
                    this.Find("txtKakakoID").Text = "free-id";
                    this.Click("btnDuplicate");
                    freeOK = this.Find("btnOK").Enabled;
                    freeBox = this.Find("txtKakakoID").Enabled;
                    freeButton = this.Find("btnDuplicate").Enabled;
                });
            Assert.Equal(new[] { "taken-id는(은) 이미 사용중인 카카오 발신아이디입니다.", "free-id는(은) 사용 가능한 카카오 발신아이디입니다." }, this.boxes);
            Assert.Equal("", takenText);
            Assert.False(takenOK);
            Assert.True(freeOK);
            Assert.False(freeBox);
            Assert.False(freeButton);
        }

        [Fact]
        public void RegistrationRefusesAnEmptyEmailThenSavesTheChannelAndQueuesTheSms()
        {
            bool registeredWithoutEmail = true;
            DialogResult result = this.Show(
                () =>
                {
                    this.Find("txtKakakoID").Text = "shop-1";
                    this.Click("btnDuplicate");
                    this.Find("txtNumber").Text = "01012345678";
                    this.Click("btnOK");
                    registeredWithoutEmail = this.Registered("shop-1");
                },
                () =>
                {
                    this.Find("txtEmail").Text = "owner@example.com";
                    this.Click("btnOK");
                });
            Assert.False(registeredWithoutEmail);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "shop-1는(은) 사용 가능한 카카오 발신아이디입니다.", "관리자 이메일을 입력하여 주세요.", "카카오 발신아이디가 정상적으로 등록되었습니다." }, this.boxes);
            lock (Server.Channels)
            {
                Dictionary<string, string> channel = Server.Channels.Single(c => c["@KakaoID"] == "shop-1");
                Assert.Equal(new[] { PublicVars.AdminCode, "01012345678", "owner@example.com" }, new[] { channel["@AdminCode"], channel["@MobileNumber"], channel["@Email"] });
                Assert.Contains(Server.Messages, m => m["@Message"] == PublicVars.CompanyTitle + "(" + PublicVars.AdminCode + ")업체에서 카카오 발신 아이디 등록 신청이 있습니다. [마이포스]");
            }
        }

        [Fact]
        public void AnIdRegisteredAfterTheCheckLeavesTheDialogOpen()
        {
            DialogResult result = this.Show(() =>
            {
                this.Find("txtKakakoID").Text = "shop-2";
                this.Click("btnDuplicate");
                lock (Server.Channels)
                {
                    Server.Channels.Add(new Dictionary<string, string> { { "@KakaoID", "shop-2" } });
                }
                this.Find("txtNumber").Text = "01012345678";
                this.Find("txtEmail").Text = "owner@example.com";
                this.Click("btnOK");
            });
            Assert.Equal(DialogResult.None, result);
            Assert.Equal("오류가 발생하였습니다.", this.boxes.Last());
        }

        [Fact]
        public void DuplicateCheckWithNoServerWritesTheErrorReportAndShowsTheError()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            ProgramDatabase.MssqlConncetion.ConnectionString = "Data Source=127.0.0.1," + port + ";Connect Timeout=2;User ID=sa;Password=sa";
            string report = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorReport.txt");
            File.Delete(report);
            DialogResult result = this.Show(() =>
            {
                this.Find("txtKakakoID").Text = "shop-3";
                this.Click("btnDuplicate");
            });
            Assert.Equal(DialogResult.None, result);
            Assert.Equal(new[] { "오류가 발생하였습니다." }, this.boxes);
            Assert.Contains("frmChannelRegister:btnDuplicate_Click", File.ReadAllText(report));
        }
    }
}
