/*
 * Runs a modal dialog that registers a messenger sender ID in two steps. The duplicate-check
 * button calls a stored procedure on the program-wide connection and command. Only a zero result
 * unlocks OK and locks the ID. The OK handler checks that the three boxes are not empty and
 * inserts the ID, phone number and e-mail under the current admin code. It then reuses the same
 * command to queue an admin SMS. Each handler sets up the shared command from scratch, opens the
 * shared connection and closes it in finally, so neither relies on state left by the other.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Calsaria._06_CONFIG
{
    /// <summary>
    /// A modal dialog that registers a messenger sender ID for the current admin code. The ID must
    /// first pass the duplicate check, and then it is saved and a notification SMS is sent.
    /// </summary>
    public class frmChannelRegister : _07_USER_CONTROL._00_FORM._00_frmShowDialog
    {
        /// <summary>
        /// Holds designer components; Dispose frees it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Panel pnlCallingNumber;
        internal System.Windows.Forms.Label label3;
        /// <summary>
        /// Becomes read-only in effect after a passing duplicate check, because it is disabled
        /// together with the check button.
        /// </summary>
        private System.Windows.Forms.TextBox txtKakakoID;
        internal System.Windows.Forms.Label label8;
        internal NControlLibrary3.VistaControls.VistaButton btnDuplicate;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Label Label2;
        private System.Windows.Forms.TextBox txtEmail;
        internal System.Windows.Forms.Label label5;
        internal System.Windows.Forms.Label label4;
        /// <summary>
        /// Set in the designer to take digits only, up to 11 characters, so a typical value looks
        /// like an unformatted mobile number with no dashes.
        /// </summary>
        internal NControlLibrary3.VistaControls.VistaBox txtNumber;

        /// <summary>
        /// btnOK and btnCancel are not declared in this class, so they come from the base dialog;
        /// InitializeComponent starts OK disabled.
        /// </summary>
        public frmChannelRegister()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gates registration on a stored-procedure lookup. For example, a scalar 0 unlocks the
        /// form, while 1 or any other non-zero value clears the ID box and keeps OK disabled.
        /// </summary>
        private void btnDuplicate_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Starts at 0, but it is always overwritten by the scalar before it is tested, so
                // the default never counts as a pass.
                int Check = 0;

                // The connection and command are shared program-wide, so every call here opens and
                // then closes in finally. Open must come before ExecuteScalar.
                _00_CLASS.ProgramDatabase.MssqlConncetion.Open();
                _00_CLASS.ProgramDatabase.MssqlCommand.CommandType = CommandType.StoredProcedure;
                _00_CLASS.ProgramDatabase.MssqlCommand.CommandText = "PJ_BEAUTY_SERVER..SP_KAKAO_ID_DUPLICHECK";
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Clear();
                // The handler does not check for empty text, so an empty ID is sent as is and the
                // procedure's answer decides.
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@KakakoID", SqlDbType.VarChar).Value = this.txtKakakoID.Text;
                // The cast assumes the procedure returns a non-null int. A null or other type
                // throws, and the catch logs it and shows the generic error.
                Check = (int)_00_CLASS.ProgramDatabase.MssqlCommand.ExecuteScalar();

                if (Check == 0)
                {
                    MessageBox.Show(this.txtKakakoID.Text + "는(은) 사용 가능한 카카오 발신아이디입니다.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.txtKakakoID.Enabled = false;
                    this.btnDuplicate.Enabled = false;
                    // OK stays disabled until this check passes, and locking the ID box here keeps
                    // the saved ID equal to the one that was checked.
                    this.btnOK.Enabled = true;
                }
                else
                {
                    MessageBox.Show(this.txtKakakoID.Text + "는(은) 이미 사용중인 카카오 발신아이디입니다.", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Clearing the box forces a fresh check. OK stays disabled after a taken ID.
                    this.txtKakakoID.Text = string.Empty;
                    this.txtKakakoID.Focus();
                }
            }
            catch (Exception ex)
            {
                // The handler name passed here tags the error report so this failure can be told
                // apart from the OK handler's.
                _00_CLASS.ProgramMethod.WritErrorReport("frmChannelRegister:btnDuplicate_Click", ex);
                MessageBox.Show("오류가 발생하였습니다.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                _00_CLASS.ProgramDatabase.MssqlConncetion.Close();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Registers the checked ID. It validates input, inserts the row, and then sends the
        /// notification. Any early return leaves the connection untouched, because Open comes only
        /// after validation.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Holds the insert procedure's scalar. Only a value above 0 continues to the
            // notification.
            int Check = 0;

            // These checks only reject empty text. The format of the number and e-mail is not
            // validated here.
            if (this.txtKakakoID.Text == string.Empty)
            {
                MessageBox.Show("카카오 발신ID를 입력하여 주세요.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.txtKakakoID.Focus();
                return;
            }

            if (this.txtNumber.Text == string.Empty)
            {
                MessageBox.Show("휴대폰 번호를 입력하여 주세요.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.txtNumber.Focus();
                return;
            }

            if (this.txtEmail.Text == string.Empty)
            {
                MessageBox.Show("관리자 이메일을 입력하여 주세요.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.txtEmail.Focus();
                return;
            }

            try
            {
                // Parameters are set before Open here, unlike the duplicate check; either order
                // works as long as Open precedes ExecuteScalar.
                _00_CLASS.ProgramDatabase.MssqlCommand.CommandType = CommandType.StoredProcedure;
                _00_CLASS.ProgramDatabase.MssqlCommand.CommandText = "PJ_BEAUTY_SERVER..SP_KAKAO_CHANNEL_INSERT";
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Clear();
                // The admin code comes from shared program state rather than from this form, so it
                // must be set before the dialog is shown.
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@AdminCode", SqlDbType.VarChar).Value = _00_CLASS.PublicVars.AdminCode;
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@KakaoID", SqlDbType.VarChar).Value = this.txtKakakoID.Text;
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@MobileNumber", SqlDbType.VarChar).Value = this.txtNumber.Text;
                _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@Email", SqlDbType.VarChar).Value = this.txtEmail.Text;


                _00_CLASS.ProgramDatabase.MssqlConncetion.Open();
                // A positive result counts as a successful insert. Zero or less shows the generic
                // error and leaves the dialog open.
                Check = (int)_00_CLASS.ProgramDatabase.MssqlCommand.ExecuteScalar();
                if (Check > 0)
                {

                    // Builds the SMS text from the company title and the admin code in
                    // parentheses. For example, title "Shop" and code "A01" give "Shop(A01)"
                    // followed by the fixed Korean sentence.
                    string strTitle = _00_CLASS.PublicVars.CompanyTitle + "(" + _00_CLASS.PublicVars.AdminCode + ")업체에서 카카오 발신 아이디 등록 신청이 있습니다. [마이포스]";

                    // The SMS runs in its own try so that a send failure is logged apart from an
                    // insert failure. The row is already saved by then, so a failed send disables OK
                    // against a second insert, and the dialog stays open.
                    try
                    {

                        // The shared command is reused for the notification, so its parameters are
                        // cleared before the new ones are added.
                        _00_CLASS.ProgramDatabase.MssqlCommand.CommandType = CommandType.StoredProcedure;
                        _00_CLASS.ProgramDatabase.MssqlCommand.CommandText = "AlimtalkServer..SP_SMS_MSG_SEND_ADMIN";
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Clear();
                        // The recipient and company numbers are fixed literals; the phone number
                        // typed into this form goes only to the insert procedure.
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@MemberMobile", SqlDbType.VarChar).Value = "01000000000";
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@CompanyNumber", SqlDbType.VarChar).Value = "15990000";
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@Message", SqlDbType.VarChar).Value = strTitle;
                        // The send time is formatted as text, for example 2024-03-05 14:07:09 in
                        // the format yyyy-MM-dd HH:mm:ss.
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@SendTime", SqlDbType.VarChar).Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        // Message type and member code are fixed values passed straight to the
                        // send procedure.
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@Msg_Type", SqlDbType.VarChar).Value = "S";
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@AdminCode", SqlDbType.VarChar).Value = _00_CLASS.PublicVars.AdminCode;
                        _00_CLASS.ProgramDatabase.MssqlCommand.Parameters.Add("@MemberCode", SqlDbType.VarChar).Value = "Admin";
                        // The affected-row count is ignored, so only an exception counts as a send
                        // failure.
                        _00_CLASS.ProgramDatabase.MssqlCommand.ExecuteNonQuery();

                        // Shows the success message through the program's own helper, passing the
                        // value 3 as its second argument.
                        _00_CLASS.ProgramMethod.ShowMsg("카카오 발신아이디가 정상적으로 등록되었습니다.", 3);

                        // Setting DialogResult closes the modal dialog and returns OK to the
                        // caller. It is set only after both the insert and the SMS succeed.
                        this.DialogResult = DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        _00_CLASS.ProgramMethod.WritErrorReport("frmChannelRegister:btnOK_Click1", ex);
                        MessageBox.Show("카카오 발신아이디는 등록되었으나 관리자 알림 문자 발송에 실패하였습니다.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.btnOK.Enabled = false;
                    }
                }
                else
                {
                    MessageBox.Show("오류가 발생하였습니다.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            catch (Exception ex)
            {
                // The suffix 2 marks failures in the insert step or in opening the connection, as
                // distinct from suffix 1 for the SMS step.
                _00_CLASS.ProgramMethod.WritErrorReport("frmChannelRegister:btnOK_Click2", ex);
                MessageBox.Show("오류가 발생하였습니다.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                // Close runs even after a failed Open or insert, which leaves the shared
                // connection closed for the next caller.
                _00_CLASS.ProgramDatabase.MssqlConncetion.Close();
            }
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base dialog
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout in designer style, with every input on one bordered panel. It disables
        /// OK, wires both click handlers, and sets the tab order to ID, check button, number and
        /// e-mail. The SetChildIndex calls bring the inherited buttons and the panel to the front
        /// in that order, so the panel ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlCallingNumber = new System.Windows.Forms.Panel();
            this.txtNumber = new NControlLibrary3.VistaControls.VistaBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtKakakoID = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btnDuplicate = new NControlLibrary3.VistaControls.VistaButton();
            this.label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.pnlCallingNumber.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(376, 208);
            this.btnOK.TabIndex = 1;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(472, 208);
            this.btnCancel.TabIndex = 2;
            // 
            // pnlCallingNumber
            // 
            this.pnlCallingNumber.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlCallingNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCallingNumber.Controls.Add(this.txtNumber);
            this.pnlCallingNumber.Controls.Add(this.txtEmail);
            this.pnlCallingNumber.Controls.Add(this.label5);
            this.pnlCallingNumber.Controls.Add(this.label4);
            this.pnlCallingNumber.Controls.Add(this.label3);
            this.pnlCallingNumber.Controls.Add(this.txtKakakoID);
            this.pnlCallingNumber.Controls.Add(this.label8);
            this.pnlCallingNumber.Controls.Add(this.btnDuplicate);
            this.pnlCallingNumber.Controls.Add(this.label1);
            this.pnlCallingNumber.Controls.Add(this.Label2);
            this.pnlCallingNumber.Location = new System.Drawing.Point(8, 8);
            this.pnlCallingNumber.Name = "pnlCallingNumber";
            this.pnlCallingNumber.Size = new System.Drawing.Size(552, 192);
            this.pnlCallingNumber.TabIndex = 0;
            // 
            // txtNumber
            // 
            this.txtNumber.fnSetEnterToTabTF = false;
            this.txtNumber.ForeColor = System.Drawing.Color.Black;
            this.txtNumber.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtNumber.InputAutoComma = false;
            this.txtNumber.InputDecimalPoint = false;
            this.txtNumber.InputMinus = false;
            this.txtNumber.InputNumber = true;
            this.txtNumber.InputPlus = false;
            this.txtNumber.InputRequire = false;
            this.txtNumber.Location = new System.Drawing.Point(128, 112);
            this.txtNumber.MaxLength = 11;
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.SetBackColorChange = true;
            this.txtNumber.Size = new System.Drawing.Size(232, 21);
            this.txtNumber.TabIndex = 2;
            this.txtNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtNumber.TextDefault = "";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(128, 144);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(232, 21);
            this.txtEmail.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(16, 144);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 23);
            this.label5.TabIndex = 7;
            this.label5.Text = "관리자 이메일 :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(16, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 23);
            this.label4.TabIndex = 6;
            this.label4.Text = "휴대폰 번호 :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(104, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 23);
            this.label3.TabIndex = 4;
            this.label3.Text = "@";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtKakakoID
            // 
            this.txtKakakoID.Location = new System.Drawing.Point(128, 81);
            this.txtKakakoID.Name = "txtKakakoID";
            this.txtKakakoID.Size = new System.Drawing.Size(136, 21);
            this.txtKakakoID.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(16, 80);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(81, 23);
            this.label8.TabIndex = 3;
            this.label8.Text = "카카오 채널 :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDuplicate
            // 
            this.btnDuplicate.ButtonColorType = NControlLibrary3.VistaControls.VistaButton.ColorType.Blue;
            this.btnDuplicate.Location = new System.Drawing.Point(272, 79);
            this.btnDuplicate.Name = "btnDuplicate";
            this.btnDuplicate.SetImageXGap = 0;
            this.btnDuplicate.SetImageYGap = 0;
            this.btnDuplicate.SetXGap = 0;
            this.btnDuplicate.SetYGap = 0;
            this.btnDuplicate.Size = new System.Drawing.Size(88, 24);
            this.btnDuplicate.TabIndex = 1;
            this.btnDuplicate.Text = "중복 확인";
            this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.SteelBlue;
            this.label1.Location = new System.Drawing.Point(16, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(448, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "카카오톡이 아닌 일반 문자 메시지 전송을 할 경우 등록을 하지 않아도 됩니다.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label2
            // 
            this.Label2.BackColor = System.Drawing.Color.Transparent;
            this.Label2.ForeColor = System.Drawing.Color.SteelBlue;
            this.Label2.Location = new System.Drawing.Point(16, 16);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(448, 23);
            this.Label2.TabIndex = 1;
            this.Label2.Text = "카카오톡으로 메시지를 전송하기 위해서 발신아이디를 등록하여야 합니다.";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmChannelRegister
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.ClientSize = new System.Drawing.Size(568, 241);
            this.Controls.Add(this.pnlCallingNumber);
            this.Name = "frmChannelRegister";
            this.Text = "카카오 발신아이디 등록";
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.pnlCallingNumber, 0);
            this.pnlCallingNumber.ResumeLayout(false);
            this.pnlCallingNumber.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
