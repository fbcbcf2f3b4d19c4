namespace Configurator_2
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.communicationPage = new System.Windows.Forms.TabPage();
            this.Protocolpanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ProtocolBox = new System.Windows.Forms.ComboBox();
            this.GetProtocolbutton = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.CommunicationBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ConfigPage = new System.Windows.Forms.TabPage();
            this.label26 = new System.Windows.Forms.Label();
            this.YarkostYellow = new System.Windows.Forms.NumericUpDown();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.YarkostGreen = new System.Windows.Forms.NumericUpDown();
            this.YarkostRed = new System.Windows.Forms.NumericUpDown();
            this.label23 = new System.Windows.Forms.Label();
            this.UrovenZvuka = new System.Windows.Forms.NumericUpDown();
            this.TestMode = new System.Windows.Forms.Button();
            this.ProtocolSetect = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.PovedenieTablo = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.Too3RazrOn = new System.Windows.Forms.CheckBox();
            this.ObuchenieOn = new System.Windows.Forms.CheckBox();
            this.NolOn = new System.Windows.Forms.CheckBox();
            this.ProcherkiOn = new System.Windows.Forms.CheckBox();
            this.ZvukOn = new System.Windows.Forms.CheckBox();
            this.AnimationOn = new System.Windows.Forms.CheckBox();
            this.GreenOtschetOn = new System.Windows.Forms.CheckBox();
            this.RedOtschetOn = new System.Windows.Forms.CheckBox();
            this.label20 = new System.Windows.Forms.Label();
            this.WriteConfig = new System.Windows.Forms.Button();
            this.ReadConfig = new System.Windows.Forms.Button();
            this.RipasTestPage = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.RipasOU = new System.Windows.Forms.Button();
            this.RipasAU = new System.Windows.Forms.Button();
            this.RipasRU = new System.Windows.Forms.Button();
            this.RipasTestMode = new System.Windows.Forms.Button();
            this.RipasOffTablo = new System.Windows.Forms.Button();
            this.RipasGreenMig = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.RipasGreenSec = new System.Windows.Forms.NumericUpDown();
            this.RipasRedSec = new System.Windows.Forms.NumericUpDown();
            this.RipasStartGreen = new System.Windows.Forms.Button();
            this.RipasStartRed = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.RipasSetNewNomer = new System.Windows.Forms.Button();
            this.RipasSetNewGroup = new System.Windows.Forms.Button();
            this.RipasNewNomer = new System.Windows.Forms.NumericUpDown();
            this.RipasNewGroup = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ShowRipasCurrentNomer = new System.Windows.Forms.Button();
            this.ShowRipasCurrentGroup = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.RipasWideNomer = new System.Windows.Forms.CheckBox();
            this.RipasWideGroup = new System.Windows.Forms.CheckBox();
            this.RipasCurrentNomer = new System.Windows.Forms.NumericUpDown();
            this.RipasCurrentGroup = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.ElsistarTestPage = new System.Windows.Forms.TabPage();
            this.panel7 = new System.Windows.Forms.Panel();
            this.ElsistarTestMode = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.ElsistarGreenSec = new System.Windows.Forms.NumericUpDown();
            this.ElsistarRedSec = new System.Windows.Forms.NumericUpDown();
            this.ElsistarStartGreen = new System.Windows.Forms.Button();
            this.ElsistarStartRed = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.ElsistarSetNomerNapr = new System.Windows.Forms.Button();
            this.ElsistarShowNomerNapr = new System.Windows.Forms.Button();
            this.ElsistarNomerNapr = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.KbmTestPage = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.KBM_volume_SET = new System.Windows.Forms.Button();
            this.KBM_brightness_SET = new System.Windows.Forms.Button();
            this.KBM_volume = new System.Windows.Forms.NumericUpDown();
            this.KBM_brightness = new System.Windows.Forms.NumericUpDown();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.panel9 = new System.Windows.Forms.Panel();
            this.KBM_AU_Green = new System.Windows.Forms.Button();
            this.KBM_AU_Red = new System.Windows.Forms.Button();
            this.KBM_RR_Green = new System.Windows.Forms.Button();
            this.KBM_RR_Red = new System.Windows.Forms.Button();
            this.KBMGreenSec = new System.Windows.Forms.NumericUpDown();
            this.KBMRedSec = new System.Windows.Forms.NumericUpDown();
            this.KBMTeslMode = new System.Windows.Forms.Button();
            this.KBMStartGreen = new System.Windows.Forms.Button();
            this.KBMOffTablo = new System.Windows.Forms.Button();
            this.KBMStartRed = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.panel8 = new System.Windows.Forms.Panel();
            this.KBMSetAdress = new System.Windows.Forms.Button();
            this.KBMWideAdress = new System.Windows.Forms.CheckBox();
            this.KBMAdress = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.UpdatePage = new System.Windows.Forms.TabPage();
            this.panel10 = new System.Windows.Forms.Panel();
            this.RecoverycheckBox1 = new System.Windows.Forms.CheckBox();
            this.labelVERSION = new System.Windows.Forms.Label();
            this.GetVersionButton = new System.Windows.Forms.Button();
            this.label19 = new System.Windows.Forms.Label();
            this.UpdateLabel = new System.Windows.Forms.Label();
            this.UpdateProgress = new System.Windows.Forms.ProgressBar();
            this.StartUpdate = new System.Windows.Forms.Button();
            this.SelectFilePO = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tabControl1.SuspendLayout();
            this.communicationPage.SuspendLayout();
            this.Protocolpanel.SuspendLayout();
            this.panel4.SuspendLayout();
            this.ConfigPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.YarkostYellow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.YarkostGreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.YarkostRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UrovenZvuka)).BeginInit();
            this.RipasTestPage.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RipasGreenMig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasGreenSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasRedSec)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RipasNewNomer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasNewGroup)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RipasCurrentNomer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasCurrentGroup)).BeginInit();
            this.ElsistarTestPage.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ElsistarGreenSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ElsistarRedSec)).BeginInit();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ElsistarNomerNapr)).BeginInit();
            this.KbmTestPage.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.KBM_volume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KBM_brightness)).BeginInit();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.KBMGreenSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KBMRedSec)).BeginInit();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.KBMAdress)).BeginInit();
            this.UpdatePage.SuspendLayout();
            this.panel10.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.communicationPage);
            this.tabControl1.Controls.Add(this.ConfigPage);
            this.tabControl1.Controls.Add(this.RipasTestPage);
            this.tabControl1.Controls.Add(this.ElsistarTestPage);
            this.tabControl1.Controls.Add(this.KbmTestPage);
            this.tabControl1.Controls.Add(this.UpdatePage);
            this.tabControl1.Location = new System.Drawing.Point(10, 10);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(802, 374);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControl1_KeyDown);
            // 
            // communicationPage
            // 
            this.communicationPage.BackColor = System.Drawing.Color.Lavender;
            this.communicationPage.Controls.Add(this.Protocolpanel);
            this.communicationPage.Controls.Add(this.panel4);
            this.communicationPage.Location = new System.Drawing.Point(4, 24);
            this.communicationPage.Margin = new System.Windows.Forms.Padding(2);
            this.communicationPage.Name = "communicationPage";
            this.communicationPage.Padding = new System.Windows.Forms.Padding(2);
            this.communicationPage.Size = new System.Drawing.Size(794, 346);
            this.communicationPage.TabIndex = 0;
            this.communicationPage.Text = "Параметры связи";
            // 
            // Protocolpanel
            // 
            this.Protocolpanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Protocolpanel.Controls.Add(this.label4);
            this.Protocolpanel.Controls.Add(this.label3);
            this.Protocolpanel.Controls.Add(this.ProtocolBox);
            this.Protocolpanel.Controls.Add(this.GetProtocolbutton);
            this.Protocolpanel.Enabled = false;
            this.Protocolpanel.Location = new System.Drawing.Point(19, 149);
            this.Protocolpanel.Margin = new System.Windows.Forms.Padding(2);
            this.Protocolpanel.Name = "Protocolpanel";
            this.Protocolpanel.Size = new System.Drawing.Size(429, 189);
            this.Protocolpanel.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label4.Location = new System.Drawing.Point(14, 91);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(404, 95);
            this.label4.TabIndex = 6;
            this.label4.Text = resources.GetString("label4.Text");
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 18);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(98, 15);
            this.label3.TabIndex = 3;
            this.label3.Text = "Протокол связи:";
            // 
            // ProtocolBox
            // 
            this.ProtocolBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProtocolBox.FormattingEnabled = true;
            this.ProtocolBox.Items.AddRange(new object[] {
            "РИПАС",
            "ЭЛСИСТАР/ИНФОРМТЕХТРАНС",
            "КБМ",
            "НЕТ"});
            this.ProtocolBox.Location = new System.Drawing.Point(117, 15);
            this.ProtocolBox.Margin = new System.Windows.Forms.Padding(2);
            this.ProtocolBox.Name = "ProtocolBox";
            this.ProtocolBox.Size = new System.Drawing.Size(203, 23);
            this.ProtocolBox.TabIndex = 4;
            this.toolTip1.SetToolTip(this.ProtocolBox, "Протокол связи можно выбрать вручную нажав на стрелку в правой части поля или \r\nнажать кнопку ниже для автоматического определения протокола связи.");
            this.ProtocolBox.SelectionChangeCommitted += new System.EventHandler(this.ProtocolBox_SelectionChangeCommitted);
            // 
            // GetProtocolbutton
            // 
            this.GetProtocolbutton.Location = new System.Drawing.Point(117, 50);
            this.GetProtocolbutton.Margin = new System.Windows.Forms.Padding(2);
            this.GetProtocolbutton.Name = "GetProtocolbutton";
            this.GetProtocolbutton.Size = new System.Drawing.Size(202, 26);
            this.GetProtocolbutton.TabIndex = 5;
            this.GetProtocolbutton.Text = "Определить протокол связи";
            this.GetProtocolbutton.UseVisualStyleBackColor = true;
            this.GetProtocolbutton.Click += new System.EventHandler(this.GetProtocolbutton_Click);
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.label2);
            this.panel4.Controls.Add(this.CommunicationBox);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Location = new System.Drawing.Point(19, 12);
            this.panel4.Margin = new System.Windows.Forms.Padding(2);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(429, 132);
            this.panel4.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 54);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(359, 60);
            this.label2.TabIndex = 2;
            this.label2.Text = "При запуске приложения выбирается первый доступный порт. \r\nВ большинстве случаев этого достаточно. \r\nЕсли в списке несколько портов, выберите тот порт,\r\nк которому подключено устройство.";
            // 
            // CommunicationBox
            // 
            this.CommunicationBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CommunicationBox.FormattingEnabled = true;
            this.CommunicationBox.Location = new System.Drawing.Point(198, 18);
            this.CommunicationBox.Margin = new System.Windows.Forms.Padding(2);
            this.CommunicationBox.Name = "CommunicationBox";
            this.CommunicationBox.Size = new System.Drawing.Size(125, 23);
            this.CommunicationBox.TabIndex = 0;
            this.toolTip1.SetToolTip(this.CommunicationBox, "Нажмите на стрелку в правой части поля для отображения списка доступных\r\nпортов, а затем выберите порт, к которому подключено устройство.");
            this.CommunicationBox.SelectionChangeCommitted += new System.EventHandler(this.CommunicationBox_SelectionChangeCommitted);
            this.CommunicationBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CommunicationBox_MouseClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 21);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(176, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Порт для связи с устройством:";
            // 
            // ConfigPage
            // 
            this.ConfigPage.BackColor = System.Drawing.Color.Lavender;
            this.ConfigPage.Controls.Add(this.label26);
            this.ConfigPage.Controls.Add(this.YarkostYellow);
            this.ConfigPage.Controls.Add(this.label25);
            this.ConfigPage.Controls.Add(this.label24);
            this.ConfigPage.Controls.Add(this.YarkostGreen);
            this.ConfigPage.Controls.Add(this.YarkostRed);
            this.ConfigPage.Controls.Add(this.label23);
            this.ConfigPage.Controls.Add(this.UrovenZvuka);
            this.ConfigPage.Controls.Add(this.TestMode);
            this.ConfigPage.Controls.Add(this.ProtocolSetect);
            this.ConfigPage.Controls.Add(this.label22);
            this.ConfigPage.Controls.Add(this.PovedenieTablo);
            this.ConfigPage.Controls.Add(this.label21);
            this.ConfigPage.Controls.Add(this.Too3RazrOn);
            this.ConfigPage.Controls.Add(this.ObuchenieOn);
            this.ConfigPage.Controls.Add(this.NolOn);
            this.ConfigPage.Controls.Add(this.ProcherkiOn);
            this.ConfigPage.Controls.Add(this.ZvukOn);
            this.ConfigPage.Controls.Add(this.AnimationOn);
            this.ConfigPage.Controls.Add(this.GreenOtschetOn);
            this.ConfigPage.Controls.Add(this.RedOtschetOn);
            this.ConfigPage.Controls.Add(this.label20);
            this.ConfigPage.Controls.Add(this.WriteConfig);
            this.ConfigPage.Controls.Add(this.ReadConfig);
            this.ConfigPage.Location = new System.Drawing.Point(4, 24);
            this.ConfigPage.Margin = new System.Windows.Forms.Padding(2);
            this.ConfigPage.Name = "ConfigPage";
            this.ConfigPage.Padding = new System.Windows.Forms.Padding(2);
            this.ConfigPage.Size = new System.Drawing.Size(794, 346);
            this.ConfigPage.TabIndex = 1;
            this.ConfigPage.Text = "Конфигурация";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(480, 223);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(171, 15);
            this.label26.TabIndex = 23;
            this.label26.Text = "Яркость желтых светодиодов:";
            // 
            // YarkostYellow
            // 
            this.YarkostYellow.Location = new System.Drawing.Point(657, 221);
            this.YarkostYellow.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.YarkostYellow.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.YarkostYellow.Name = "YarkostYellow";
            this.YarkostYellow.Size = new System.Drawing.Size(70, 23);
            this.YarkostYellow.TabIndex = 22;
            this.YarkostYellow.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(476, 252);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(175, 15);
            this.label25.TabIndex = 21;
            this.label25.Text = "Яркость зеленых светодиодов:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(471, 194);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(176, 15);
            this.label24.TabIndex = 20;
            this.label24.Text = "Яркость красных светодиодов:";
            // 
            // YarkostGreen
            // 
            this.YarkostGreen.Location = new System.Drawing.Point(657, 250);
            this.YarkostGreen.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.YarkostGreen.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.YarkostGreen.Name = "YarkostGreen";
            this.YarkostGreen.Size = new System.Drawing.Size(70, 23);
            this.YarkostGreen.TabIndex = 19;
            this.YarkostGreen.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // YarkostRed
            // 
            this.YarkostRed.Location = new System.Drawing.Point(657, 192);
            this.YarkostRed.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.YarkostRed.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.YarkostRed.Name = "YarkostRed";
            this.YarkostRed.Size = new System.Drawing.Size(70, 23);
            this.YarkostRed.TabIndex = 18;
            this.YarkostRed.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(20, 194);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(101, 15);
            this.label23.TabIndex = 17;
            this.label23.Text = "Громкость звука:";
            // 
            // UrovenZvuka
            // 
            this.UrovenZvuka.Location = new System.Drawing.Point(127, 192);
            this.UrovenZvuka.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.UrovenZvuka.Name = "UrovenZvuka";
            this.UrovenZvuka.Size = new System.Drawing.Size(61, 23);
            this.UrovenZvuka.TabIndex = 16;
            this.UrovenZvuka.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // TestMode
            // 
            this.TestMode.Location = new System.Drawing.Point(20, 310);
            this.TestMode.Margin = new System.Windows.Forms.Padding(2);
            this.TestMode.Name = "TestMode";
            this.TestMode.Size = new System.Drawing.Size(217, 24);
            this.TestMode.TabIndex = 15;
            this.TestMode.Text = "Включить режим теста Табло";
            this.toolTip1.SetToolTip(this.TestMode, "Режим теста длится одну минуту, если не поступает других команд.");
            this.TestMode.UseVisualStyleBackColor = true;
            this.TestMode.Click += new System.EventHandler(this.Test_mode);
            // 
            // ProtocolSetect
            // 
            this.ProtocolSetect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProtocolSetect.FormattingEnabled = true;
            this.ProtocolSetect.Items.AddRange(new object[] {
            "РИПАС",
            "ЭЛСИСТАР/ИНФОРМТЕХТРАНС",
            "КБМ",
            "НЕТ"});
            this.ProtocolSetect.Location = new System.Drawing.Point(510, 312);
            this.ProtocolSetect.Margin = new System.Windows.Forms.Padding(2);
            this.ProtocolSetect.Name = "ProtocolSetect";
            this.ProtocolSetect.Size = new System.Drawing.Size(217, 23);
            this.ProtocolSetect.TabIndex = 14;
            this.ProtocolSetect.SelectedIndexChanged += new System.EventHandler(this.ProtocolSetect_SelectedIndexChanged);
            this.ProtocolSetect.SelectionChangeCommitted += new System.EventHandler(this.ProtocolSetect_SelectionChangeCommitted);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(342, 315);
            this.label22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(164, 15);
            this.label22.TabIndex = 13;
            this.label22.Text = "Протокол передачи данных:";
            // 
            // PovedenieTablo
            // 
            this.PovedenieTablo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PovedenieTablo.FormattingEnabled = true;
            this.PovedenieTablo.Items.AddRange(new object[] {
            "Табло гаснет",
            "На табло отображается максимальное значение",
            "На табло отображается максимальное значение в мигающем режиме",
            "На табло отображаются прочерки",
            "На табло отображаются прочерки в мигающем режиме"});
            this.PovedenieTablo.Location = new System.Drawing.Point(306, 278);
            this.PovedenieTablo.Margin = new System.Windows.Forms.Padding(2);
            this.PovedenieTablo.Name = "PovedenieTablo";
            this.PovedenieTablo.Size = new System.Drawing.Size(421, 23);
            this.PovedenieTablo.TabIndex = 12;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(20, 271);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(282, 30);
            this.label21.TabIndex = 11;
            this.label21.Text = "Поведение табло отсчета при значениях отсчета, \r\nпревышающих максимально отображаемые:";
            // 
            // Too3RazrOn
            // 
            this.Too3RazrOn.AutoSize = true;
            this.Too3RazrOn.Location = new System.Drawing.Point(440, 96);
            this.Too3RazrOn.Margin = new System.Windows.Forms.Padding(2);
            this.Too3RazrOn.Name = "Too3RazrOn";
            this.Too3RazrOn.Size = new System.Drawing.Size(252, 19);
            this.Too3RazrOn.TabIndex = 10;
            this.Too3RazrOn.Text = "Табло отсчета отображает третий разряд";
            this.toolTip1.SetToolTip(this.Too3RazrOn, "Если табло обратного отсчета трехразрядное, то этот параметр включает или отключает старший\r\nразряд табло. Если табло двухразрядное, то этот параметр следует отключить.");
            this.Too3RazrOn.UseVisualStyleBackColor = true;
            // 
            // ObuchenieOn
            // 
            this.ObuchenieOn.AutoSize = true;
            this.ObuchenieOn.Location = new System.Drawing.Point(440, 120);
            this.ObuchenieOn.Margin = new System.Windows.Forms.Padding(2);
            this.ObuchenieOn.Name = "ObuchenieOn";
            this.ObuchenieOn.Size = new System.Drawing.Size(189, 19);
            this.ObuchenieOn.TabIndex = 9;
            this.ObuchenieOn.Text = "Самообучение табло отсчета";
            this.toolTip1.SetToolTip(this.ObuchenieOn, "Если этот параметр отключен, табло обратного отсчета не будет отображать автоматически \r\nизмеренное время подачи сигналов, но будет отображать обратный отсчет, принятый по цифровому\r\nинтерфейсу связи.");
            this.ObuchenieOn.UseVisualStyleBackColor = true;
            // 
            // NolOn
            // 
            this.NolOn.AutoSize = true;
            this.NolOn.Location = new System.Drawing.Point(440, 144);
            this.NolOn.Margin = new System.Windows.Forms.Padding(2);
            this.NolOn.Name = "NolOn";
            this.NolOn.Size = new System.Drawing.Size(207, 19);
            this.NolOn.TabIndex = 8;
            this.NolOn.Text = "Отображение незначащего нуля";
            this.toolTip1.SetToolTip(this.NolOn, "Если этот параметр выключен, то при значениях отсчета меньше 10 будет \r\nотображаться только младший разряд.");
            this.NolOn.UseVisualStyleBackColor = true;
            // 
            // ProcherkiOn
            // 
            this.ProcherkiOn.AutoSize = true;
            this.ProcherkiOn.Location = new System.Drawing.Point(440, 168);
            this.ProcherkiOn.Margin = new System.Windows.Forms.Padding(2);
            this.ProcherkiOn.Name = "ProcherkiOn";
            this.ProcherkiOn.Size = new System.Drawing.Size(340, 19);
            this.ProcherkiOn.TabIndex = 7;
            this.ProcherkiOn.Text = "Мигающие прочерки при инициализации табло отсчета";
            this.toolTip1.SetToolTip(this.ProcherkiOn, "Если этот параметр включен, то при первичном измерении времени подачи сигналов\r\nна табло отсчета мигают прочерки в двух разрядах с частотой один раз в секунду.");
            this.ProcherkiOn.UseVisualStyleBackColor = true;
            // 
            // ZvukOn
            // 
            this.ZvukOn.AutoSize = true;
            this.ZvukOn.Location = new System.Drawing.Point(20, 168);
            this.ZvukOn.Margin = new System.Windows.Forms.Padding(2);
            this.ZvukOn.Name = "ZvukOn";
            this.ZvukOn.Size = new System.Drawing.Size(330, 19);
            this.ZvukOn.TabIndex = 6;
            this.ZvukOn.Text = "Звуковое сопровождение зеленого сигнала светофора";
            this.toolTip1.SetToolTip(this.ZvukOn, "Если этот параметр выключен - звуковой сигнализатор неактивен.");
            this.ZvukOn.UseVisualStyleBackColor = true;
            // 
            // AnimationOn
            // 
            this.AnimationOn.AutoSize = true;
            this.AnimationOn.Location = new System.Drawing.Point(20, 144);
            this.AnimationOn.Margin = new System.Windows.Forms.Padding(2);
            this.AnimationOn.Name = "AnimationOn";
            this.AnimationOn.Size = new System.Drawing.Size(182, 19);
            this.AnimationOn.TabIndex = 5;
            this.AnimationOn.Text = "Анимация зеленого силуэта";
            this.toolTip1.SetToolTip(this.AnimationOn, "Если этот параметр выключен, положение зеленого силуэта не меняется.");
            this.AnimationOn.UseVisualStyleBackColor = true;
            // 
            // GreenOtschetOn
            // 
            this.GreenOtschetOn.AutoSize = true;
            this.GreenOtschetOn.Location = new System.Drawing.Point(20, 120);
            this.GreenOtschetOn.Margin = new System.Windows.Forms.Padding(2);
            this.GreenOtschetOn.Name = "GreenOtschetOn";
            this.GreenOtschetOn.Size = new System.Drawing.Size(291, 19);
            this.GreenOtschetOn.TabIndex = 4;
            this.GreenOtschetOn.Text = "Отображение обратного отсчета по ЗЕЛЕНОМУ";
            this.toolTip1.SetToolTip(this.GreenOtschetOn, "Если этот параметр выключен, обратный отсчет времени при включенном зеленом \r\nсигнале светофора не отображается.");
            this.GreenOtschetOn.UseVisualStyleBackColor = true;
            // 
            // RedOtschetOn
            // 
            this.RedOtschetOn.AutoSize = true;
            this.RedOtschetOn.Location = new System.Drawing.Point(20, 96);
            this.RedOtschetOn.Margin = new System.Windows.Forms.Padding(2);
            this.RedOtschetOn.Name = "RedOtschetOn";
            this.RedOtschetOn.Size = new System.Drawing.Size(294, 19);
            this.RedOtschetOn.TabIndex = 3;
            this.RedOtschetOn.Text = "Отображение обратного отсчета по КРАСНОМУ";
            this.toolTip1.SetToolTip(this.RedOtschetOn, "Если этот параметр выключен, обратный отсчет времени при включенном красном \r\nсигнале светофора не отображается.");
            this.RedOtschetOn.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label20.Location = new System.Drawing.Point(20, 16);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(654, 30);
            this.label20.TabIndex = 2;
            this.label20.Text = "Внимание! Для изменения параметров конфигурации устройства необходимо сначала прочитать\r\nтекущюю конфигурацию, установить необходимые параметры, а затем записать конфигурацию в устройство.";
            // 
            // WriteConfig
            // 
            this.WriteConfig.Enabled = false;
            this.WriteConfig.Location = new System.Drawing.Point(322, 57);
            this.WriteConfig.Margin = new System.Windows.Forms.Padding(2);
            this.WriteConfig.Name = "WriteConfig";
            this.WriteConfig.Size = new System.Drawing.Size(255, 24);
            this.WriteConfig.TabIndex = 1;
            this.WriteConfig.Text = "Записать конфигурацию в устройство";
            this.toolTip1.SetToolTip(this.WriteConfig, "Текущие параметры конфигурации сохранятся \r\nв энергонезависимой памяти устройства.");
            this.WriteConfig.UseVisualStyleBackColor = true;
            this.WriteConfig.Click += new System.EventHandler(this.WriteConfig_Click);
            // 
            // ReadConfig
            // 
            this.ReadConfig.Location = new System.Drawing.Point(20, 57);
            this.ReadConfig.Margin = new System.Windows.Forms.Padding(2);
            this.ReadConfig.Name = "ReadConfig";
            this.ReadConfig.Size = new System.Drawing.Size(255, 24);
            this.ReadConfig.TabIndex = 0;
            this.ReadConfig.Text = "Прочитать конфигурацию из устройства";
            this.toolTip1.SetToolTip(this.ReadConfig, "После чтения конфигурации из устройства текущие параметры конфигурации будут \r\nотображены ниже.");
            this.ReadConfig.UseVisualStyleBackColor = true;
            this.ReadConfig.Click += new System.EventHandler(this.ReadConfig_Click);
            // 
            // RipasTestPage
            // 
            this.RipasTestPage.BackColor = System.Drawing.Color.Lavender;
            this.RipasTestPage.Controls.Add(this.panel3);
            this.RipasTestPage.Controls.Add(this.panel2);
            this.RipasTestPage.Controls.Add(this.panel1);
            this.RipasTestPage.Location = new System.Drawing.Point(4, 24);
            this.RipasTestPage.Margin = new System.Windows.Forms.Padding(2);
            this.RipasTestPage.Name = "RipasTestPage";
            this.RipasTestPage.Padding = new System.Windows.Forms.Padding(2);
            this.RipasTestPage.Size = new System.Drawing.Size(794, 346);
            this.RipasTestPage.TabIndex = 2;
            this.RipasTestPage.Text = "Тестирование";
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.RipasOU);
            this.panel3.Controls.Add(this.RipasAU);
            this.panel3.Controls.Add(this.RipasRU);
            this.panel3.Controls.Add(this.RipasTestMode);
            this.panel3.Controls.Add(this.RipasOffTablo);
            this.panel3.Controls.Add(this.RipasGreenMig);
            this.panel3.Controls.Add(this.label10);
            this.panel3.Controls.Add(this.RipasGreenSec);
            this.panel3.Controls.Add(this.RipasRedSec);
            this.panel3.Controls.Add(this.RipasStartGreen);
            this.panel3.Controls.Add(this.RipasStartRed);
            this.panel3.Controls.Add(this.label9);
            this.panel3.Location = new System.Drawing.Point(5, 177);
            this.panel3.Margin = new System.Windows.Forms.Padding(2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(775, 157);
            this.panel3.TabIndex = 2;
            // 
            // RipasOU
            // 
            this.RipasOU.Location = new System.Drawing.Point(544, 108);
            this.RipasOU.Margin = new System.Windows.Forms.Padding(2);
            this.RipasOU.Name = "RipasOU";
            this.RipasOU.Size = new System.Drawing.Size(178, 24);
            this.RipasOU.TabIndex = 11;
            this.RipasOU.Text = "Диспетчерское управление";
            this.RipasOU.UseVisualStyleBackColor = true;
            this.RipasOU.Click += new System.EventHandler(this.RipasOU_Click);
            // 
            // RipasAU
            // 
            this.RipasAU.Location = new System.Drawing.Point(544, 71);
            this.RipasAU.Margin = new System.Windows.Forms.Padding(2);
            this.RipasAU.Name = "RipasAU";
            this.RipasAU.Size = new System.Drawing.Size(178, 24);
            this.RipasAU.TabIndex = 10;
            this.RipasAU.Text = "Адаптивное управление";
            this.RipasAU.UseVisualStyleBackColor = true;
            this.RipasAU.Click += new System.EventHandler(this.RipasAU_Click);
            // 
            // RipasRU
            // 
            this.RipasRU.Location = new System.Drawing.Point(544, 32);
            this.RipasRU.Margin = new System.Windows.Forms.Padding(2);
            this.RipasRU.Name = "RipasRU";
            this.RipasRU.Size = new System.Drawing.Size(178, 24);
            this.RipasRU.TabIndex = 9;
            this.RipasRU.Text = "Ручное управление";
            this.RipasRU.UseVisualStyleBackColor = true;
            this.RipasRU.Click += new System.EventHandler(this.RipasRU_Click);
            // 
            // RipasTestMode
            // 
            this.RipasTestMode.Location = new System.Drawing.Point(315, 71);
            this.RipasTestMode.Margin = new System.Windows.Forms.Padding(2);
            this.RipasTestMode.Name = "RipasTestMode";
            this.RipasTestMode.Size = new System.Drawing.Size(178, 24);
            this.RipasTestMode.TabIndex = 8;
            this.RipasTestMode.Text = "Включить режим теста";
            this.RipasTestMode.UseVisualStyleBackColor = true;
            this.RipasTestMode.Click += new System.EventHandler(this.Test_mode);
            // 
            // RipasOffTablo
            // 
            this.RipasOffTablo.Location = new System.Drawing.Point(315, 32);
            this.RipasOffTablo.Margin = new System.Windows.Forms.Padding(2);
            this.RipasOffTablo.Name = "RipasOffTablo";
            this.RipasOffTablo.Size = new System.Drawing.Size(178, 24);
            this.RipasOffTablo.TabIndex = 7;
            this.RipasOffTablo.Text = "Погасить табло";
            this.RipasOffTablo.UseVisualStyleBackColor = true;
            this.RipasOffTablo.Click += new System.EventHandler(this.RipasOffTablo_Click);
            // 
            // RipasGreenMig
            // 
            this.RipasGreenMig.Location = new System.Drawing.Point(193, 110);
            this.RipasGreenMig.Margin = new System.Windows.Forms.Padding(2);
            this.RipasGreenMig.Name = "RipasGreenMig";
            this.RipasGreenMig.Size = new System.Drawing.Size(78, 23);
            this.RipasGreenMig.TabIndex = 6;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(36, 112);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(148, 15);
            this.label10.TabIndex = 5;
            this.label10.Text = "Время мигания зеленого:";
            // 
            // RipasGreenSec
            // 
            this.RipasGreenSec.Location = new System.Drawing.Point(193, 74);
            this.RipasGreenSec.Margin = new System.Windows.Forms.Padding(2);
            this.RipasGreenSec.Maximum = new decimal(new int[] { 199, 0, 0, 0 });
            this.RipasGreenSec.Name = "RipasGreenSec";
            this.RipasGreenSec.Size = new System.Drawing.Size(78, 23);
            this.RipasGreenSec.TabIndex = 4;
            this.RipasGreenSec.Value = new decimal(new int[] { 190, 0, 0, 0 });
            // 
            // RipasRedSec
            // 
            this.RipasRedSec.Location = new System.Drawing.Point(193, 34);
            this.RipasRedSec.Margin = new System.Windows.Forms.Padding(2);
            this.RipasRedSec.Maximum = new decimal(new int[] { 199, 0, 0, 0 });
            this.RipasRedSec.Name = "RipasRedSec";
            this.RipasRedSec.Size = new System.Drawing.Size(78, 23);
            this.RipasRedSec.TabIndex = 3;
            this.RipasRedSec.Value = new decimal(new int[] { 190, 0, 0, 0 });
            // 
            // RipasStartGreen
            // 
            this.RipasStartGreen.Location = new System.Drawing.Point(9, 71);
            this.RipasStartGreen.Margin = new System.Windows.Forms.Padding(2);
            this.RipasStartGreen.Name = "RipasStartGreen";
            this.RipasStartGreen.Size = new System.Drawing.Size(178, 24);
            this.RipasStartGreen.TabIndex = 2;
            this.RipasStartGreen.Text = "Начать отсчет по зеленому";
            this.RipasStartGreen.UseVisualStyleBackColor = true;
            this.RipasStartGreen.Click += new System.EventHandler(this.RipasStartGreen_Click);
            // 
            // RipasStartRed
            // 
            this.RipasStartRed.Location = new System.Drawing.Point(9, 32);
            this.RipasStartRed.Margin = new System.Windows.Forms.Padding(2);
            this.RipasStartRed.Name = "RipasStartRed";
            this.RipasStartRed.Size = new System.Drawing.Size(178, 24);
            this.RipasStartRed.TabIndex = 1;
            this.RipasStartRed.Text = "Начать отсчет по красному";
            this.RipasStartRed.UseVisualStyleBackColor = true;
            this.RipasStartRed.Click += new System.EventHandler(this.RipasStartRed_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(-1, 0);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(224, 15);
            this.label9.TabIndex = 0;
            this.label9.Text = "Тестирование табло обратного отсчета";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.RipasSetNewNomer);
            this.panel2.Controls.Add(this.RipasSetNewGroup);
            this.panel2.Controls.Add(this.RipasNewNomer);
            this.panel2.Controls.Add(this.RipasNewGroup);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Location = new System.Drawing.Point(409, 6);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(371, 167);
            this.panel2.TabIndex = 1;
            // 
            // RipasSetNewNomer
            // 
            this.RipasSetNewNomer.Location = new System.Drawing.Point(140, 68);
            this.RipasSetNewNomer.Margin = new System.Windows.Forms.Padding(2);
            this.RipasSetNewNomer.Name = "RipasSetNewNomer";
            this.RipasSetNewNomer.Size = new System.Drawing.Size(180, 24);
            this.RipasSetNewNomer.TabIndex = 4;
            this.RipasSetNewNomer.Text = "Установить номер в группе";
            this.RipasSetNewNomer.UseVisualStyleBackColor = true;
            this.RipasSetNewNomer.Click += new System.EventHandler(this.RipasSetNewNomer_Click);
            // 
            // RipasSetNewGroup
            // 
            this.RipasSetNewGroup.Location = new System.Drawing.Point(140, 37);
            this.RipasSetNewGroup.Margin = new System.Windows.Forms.Padding(2);
            this.RipasSetNewGroup.Name = "RipasSetNewGroup";
            this.RipasSetNewGroup.Size = new System.Drawing.Size(180, 24);
            this.RipasSetNewGroup.TabIndex = 3;
            this.RipasSetNewGroup.Text = "Установить адрес группы";
            this.RipasSetNewGroup.UseVisualStyleBackColor = true;
            this.RipasSetNewGroup.Click += new System.EventHandler(this.RipasSetNewGroup_Click);
            // 
            // RipasNewNomer
            // 
            this.RipasNewNomer.Location = new System.Drawing.Point(26, 69);
            this.RipasNewNomer.Margin = new System.Windows.Forms.Padding(2);
            this.RipasNewNomer.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.RipasNewNomer.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.RipasNewNomer.Name = "RipasNewNomer";
            this.RipasNewNomer.Size = new System.Drawing.Size(90, 23);
            this.RipasNewNomer.TabIndex = 2;
            this.RipasNewNomer.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // RipasNewGroup
            // 
            this.RipasNewGroup.Location = new System.Drawing.Point(26, 38);
            this.RipasNewGroup.Margin = new System.Windows.Forms.Padding(2);
            this.RipasNewGroup.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.RipasNewGroup.Name = "RipasNewGroup";
            this.RipasNewGroup.Size = new System.Drawing.Size(90, 23);
            this.RipasNewGroup.TabIndex = 1;
            this.RipasNewGroup.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(2, 0);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(174, 15);
            this.label8.TabIndex = 0;
            this.label8.Text = "Установка адресов устройства";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.ShowRipasCurrentNomer);
            this.panel1.Controls.Add(this.ShowRipasCurrentGroup);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.RipasWideNomer);
            this.panel1.Controls.Add(this.RipasWideGroup);
            this.panel1.Controls.Add(this.RipasCurrentNomer);
            this.panel1.Controls.Add(this.RipasCurrentGroup);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(378, 168);
            this.panel1.TabIndex = 0;
            // 
            // ShowRipasCurrentNomer
            // 
            this.ShowRipasCurrentNomer.Location = new System.Drawing.Point(193, 113);
            this.ShowRipasCurrentNomer.Margin = new System.Windows.Forms.Padding(2);
            this.ShowRipasCurrentNomer.Name = "ShowRipasCurrentNomer";
            this.ShowRipasCurrentNomer.Size = new System.Drawing.Size(161, 24);
            this.ShowRipasCurrentNomer.TabIndex = 8;
            this.ShowRipasCurrentNomer.Text = "Текущий номер в группе";
            this.ShowRipasCurrentNomer.UseVisualStyleBackColor = true;
            this.ShowRipasCurrentNomer.Click += new System.EventHandler(this.ShowRipasCurrentNomer_Click);
            // 
            // ShowRipasCurrentGroup
            // 
            this.ShowRipasCurrentGroup.Location = new System.Drawing.Point(21, 113);
            this.ShowRipasCurrentGroup.Margin = new System.Windows.Forms.Padding(2);
            this.ShowRipasCurrentGroup.Name = "ShowRipasCurrentGroup";
            this.ShowRipasCurrentGroup.Size = new System.Drawing.Size(161, 24);
            this.ShowRipasCurrentGroup.TabIndex = 7;
            this.ShowRipasCurrentGroup.Text = "Текущий адрес группы";
            this.ShowRipasCurrentGroup.UseVisualStyleBackColor = true;
            this.ShowRipasCurrentGroup.Click += new System.EventHandler(this.ShowRipasCurrentGroup_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 72);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(98, 15);
            this.label7.TabIndex = 6;
            this.label7.Text = "Номер в группе:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(21, 38);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(87, 15);
            this.label6.TabIndex = 5;
            this.label6.Text = "Адрес группы:";
            // 
            // RipasWideNomer
            // 
            this.RipasWideNomer.AutoSize = true;
            this.RipasWideNomer.Checked = true;
            this.RipasWideNomer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RipasWideNomer.Location = new System.Drawing.Point(207, 70);
            this.RipasWideNomer.Margin = new System.Windows.Forms.Padding(2);
            this.RipasWideNomer.Name = "RipasWideNomer";
            this.RipasWideNomer.Size = new System.Drawing.Size(147, 19);
            this.RipasWideNomer.TabIndex = 4;
            this.RipasWideNomer.Text = "Широковещательный";
            this.RipasWideNomer.UseVisualStyleBackColor = true;
            this.RipasWideNomer.CheckedChanged += new System.EventHandler(this.RipasWideNomer_CheckedChanged);
            // 
            // RipasWideGroup
            // 
            this.RipasWideGroup.AutoSize = true;
            this.RipasWideGroup.Checked = true;
            this.RipasWideGroup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RipasWideGroup.Location = new System.Drawing.Point(207, 37);
            this.RipasWideGroup.Margin = new System.Windows.Forms.Padding(2);
            this.RipasWideGroup.Name = "RipasWideGroup";
            this.RipasWideGroup.Size = new System.Drawing.Size(147, 19);
            this.RipasWideGroup.TabIndex = 3;
            this.RipasWideGroup.Text = "Широковещательный";
            this.RipasWideGroup.UseVisualStyleBackColor = true;
            this.RipasWideGroup.CheckedChanged += new System.EventHandler(this.RipasWideGroup_CheckedChanged);
            // 
            // RipasCurrentNomer
            // 
            this.RipasCurrentNomer.Location = new System.Drawing.Point(113, 70);
            this.RipasCurrentNomer.Margin = new System.Windows.Forms.Padding(2);
            this.RipasCurrentNomer.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.RipasCurrentNomer.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.RipasCurrentNomer.Name = "RipasCurrentNomer";
            this.RipasCurrentNomer.Size = new System.Drawing.Size(90, 23);
            this.RipasCurrentNomer.TabIndex = 2;
            this.RipasCurrentNomer.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // RipasCurrentGroup
            // 
            this.RipasCurrentGroup.Location = new System.Drawing.Point(113, 34);
            this.RipasCurrentGroup.Margin = new System.Windows.Forms.Padding(2);
            this.RipasCurrentGroup.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.RipasCurrentGroup.Name = "RipasCurrentGroup";
            this.RipasCurrentGroup.Size = new System.Drawing.Size(90, 23);
            this.RipasCurrentGroup.TabIndex = 1;
            this.RipasCurrentGroup.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(2, 0);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(166, 15);
            this.label5.TabIndex = 0;
            this.label5.Text = "Адреса для отправки команд";
            // 
            // ElsistarTestPage
            // 
            this.ElsistarTestPage.BackColor = System.Drawing.Color.Lavender;
            this.ElsistarTestPage.Controls.Add(this.panel7);
            this.ElsistarTestPage.Controls.Add(this.panel6);
            this.ElsistarTestPage.Location = new System.Drawing.Point(4, 24);
            this.ElsistarTestPage.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarTestPage.Name = "ElsistarTestPage";
            this.ElsistarTestPage.Padding = new System.Windows.Forms.Padding(2);
            this.ElsistarTestPage.Size = new System.Drawing.Size(794, 346);
            this.ElsistarTestPage.TabIndex = 4;
            this.ElsistarTestPage.Text = "Тестирование";
            // 
            // panel7
            // 
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel7.Controls.Add(this.ElsistarTestMode);
            this.panel7.Controls.Add(this.label13);
            this.panel7.Controls.Add(this.ElsistarGreenSec);
            this.panel7.Controls.Add(this.ElsistarRedSec);
            this.panel7.Controls.Add(this.ElsistarStartGreen);
            this.panel7.Controls.Add(this.ElsistarStartRed);
            this.panel7.Location = new System.Drawing.Point(5, 155);
            this.panel7.Margin = new System.Windows.Forms.Padding(2);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(431, 166);
            this.panel7.TabIndex = 1;
            // 
            // ElsistarTestMode
            // 
            this.ElsistarTestMode.Location = new System.Drawing.Point(16, 118);
            this.ElsistarTestMode.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarTestMode.Name = "ElsistarTestMode";
            this.ElsistarTestMode.Size = new System.Drawing.Size(185, 24);
            this.ElsistarTestMode.TabIndex = 5;
            this.ElsistarTestMode.Text = "Включить режим теста";
            this.ElsistarTestMode.UseVisualStyleBackColor = true;
            this.ElsistarTestMode.Click += new System.EventHandler(this.Test_mode);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(2, 0);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(224, 15);
            this.label13.TabIndex = 4;
            this.label13.Text = "Тестирование табло обратного отсчета";
            // 
            // ElsistarGreenSec
            // 
            this.ElsistarGreenSec.Location = new System.Drawing.Point(206, 83);
            this.ElsistarGreenSec.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarGreenSec.Maximum = new decimal(new int[] { 199, 0, 0, 0 });
            this.ElsistarGreenSec.Name = "ElsistarGreenSec";
            this.ElsistarGreenSec.Size = new System.Drawing.Size(78, 23);
            this.ElsistarGreenSec.TabIndex = 3;
            this.ElsistarGreenSec.Value = new decimal(new int[] { 190, 0, 0, 0 });
            // 
            // ElsistarRedSec
            // 
            this.ElsistarRedSec.Location = new System.Drawing.Point(206, 44);
            this.ElsistarRedSec.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarRedSec.Maximum = new decimal(new int[] { 199, 0, 0, 0 });
            this.ElsistarRedSec.Name = "ElsistarRedSec";
            this.ElsistarRedSec.Size = new System.Drawing.Size(78, 23);
            this.ElsistarRedSec.TabIndex = 2;
            this.ElsistarRedSec.Value = new decimal(new int[] { 190, 0, 0, 0 });
            // 
            // ElsistarStartGreen
            // 
            this.ElsistarStartGreen.Location = new System.Drawing.Point(16, 81);
            this.ElsistarStartGreen.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarStartGreen.Name = "ElsistarStartGreen";
            this.ElsistarStartGreen.Size = new System.Drawing.Size(185, 24);
            this.ElsistarStartGreen.TabIndex = 1;
            this.ElsistarStartGreen.Text = "Начать отсчет по зеленому";
            this.ElsistarStartGreen.UseVisualStyleBackColor = true;
            this.ElsistarStartGreen.Click += new System.EventHandler(this.ElsistarStartGreen_Click);
            // 
            // ElsistarStartRed
            // 
            this.ElsistarStartRed.Location = new System.Drawing.Point(16, 42);
            this.ElsistarStartRed.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarStartRed.Name = "ElsistarStartRed";
            this.ElsistarStartRed.Size = new System.Drawing.Size(185, 24);
            this.ElsistarStartRed.TabIndex = 0;
            this.ElsistarStartRed.Text = "Начать отсчет по красному";
            this.ElsistarStartRed.UseVisualStyleBackColor = true;
            this.ElsistarStartRed.Click += new System.EventHandler(this.ElsistarStartRed_Click);
            // 
            // panel6
            // 
            this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel6.Controls.Add(this.ElsistarSetNomerNapr);
            this.panel6.Controls.Add(this.ElsistarShowNomerNapr);
            this.panel6.Controls.Add(this.ElsistarNomerNapr);
            this.panel6.Controls.Add(this.label12);
            this.panel6.Controls.Add(this.label11);
            this.panel6.Location = new System.Drawing.Point(5, 5);
            this.panel6.Margin = new System.Windows.Forms.Padding(2);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(431, 146);
            this.panel6.TabIndex = 0;
            // 
            // ElsistarSetNomerNapr
            // 
            this.ElsistarSetNomerNapr.Location = new System.Drawing.Point(90, 98);
            this.ElsistarSetNomerNapr.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarSetNomerNapr.Name = "ElsistarSetNomerNapr";
            this.ElsistarSetNomerNapr.Size = new System.Drawing.Size(248, 24);
            this.ElsistarSetNomerNapr.TabIndex = 4;
            this.ElsistarSetNomerNapr.Text = "Установить текущий номер направления";
            this.ElsistarSetNomerNapr.UseVisualStyleBackColor = true;
            this.ElsistarSetNomerNapr.Click += new System.EventHandler(this.ElsistarSetNomerNapr_Click);
            // 
            // ElsistarShowNomerNapr
            // 
            this.ElsistarShowNomerNapr.Location = new System.Drawing.Point(90, 58);
            this.ElsistarShowNomerNapr.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarShowNomerNapr.Name = "ElsistarShowNomerNapr";
            this.ElsistarShowNomerNapr.Size = new System.Drawing.Size(248, 24);
            this.ElsistarShowNomerNapr.TabIndex = 3;
            this.ElsistarShowNomerNapr.Text = "Отобразить текущий номер направления";
            this.ElsistarShowNomerNapr.UseVisualStyleBackColor = true;
            this.ElsistarShowNomerNapr.Click += new System.EventHandler(this.ElsistarShowNomerNapr_Click);
            // 
            // ElsistarNomerNapr
            // 
            this.ElsistarNomerNapr.Location = new System.Drawing.Point(255, 28);
            this.ElsistarNomerNapr.Margin = new System.Windows.Forms.Padding(2);
            this.ElsistarNomerNapr.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
            this.ElsistarNomerNapr.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ElsistarNomerNapr.Name = "ElsistarNomerNapr";
            this.ElsistarNomerNapr.Size = new System.Drawing.Size(83, 23);
            this.ElsistarNomerNapr.TabIndex = 2;
            this.ElsistarNomerNapr.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(2, 30);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(243, 15);
            this.label12.TabIndex = 1;
            this.label12.Text = "Отправка команд по номеру направления:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point);
            this.label11.Location = new System.Drawing.Point(2, 0);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(120, 15);
            this.label11.TabIndex = 0;
            this.label11.Text = "Номер направления";
            // 
            // KbmTestPage
            // 
            this.KbmTestPage.BackColor = System.Drawing.Color.Lavender;
            this.KbmTestPage.Controls.Add(this.panel5);
            this.KbmTestPage.Controls.Add(this.panel9);
            this.KbmTestPage.Controls.Add(this.panel8);
            this.KbmTestPage.Location = new System.Drawing.Point(4, 24);
            this.KbmTestPage.Margin = new System.Windows.Forms.Padding(2);
            this.KbmTestPage.Name = "KbmTestPage";
            this.KbmTestPage.Padding = new System.Windows.Forms.Padding(2);
            this.KbmTestPage.Size = new System.Drawing.Size(794, 346);
            this.KbmTestPage.TabIndex = 5;
            this.KbmTestPage.Text = "Тестирование";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.KBM_volume_SET);
            this.panel5.Controls.Add(this.KBM_brightness_SET);
            this.panel5.Controls.Add(this.KBM_volume);
            this.panel5.Controls.Add(this.KBM_brightness);
            this.panel5.Controls.Add(this.label29);
            this.panel5.Controls.Add(this.label28);
            this.panel5.Controls.Add(this.label27);
            this.panel5.Location = new System.Drawing.Point(358, 5);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(431, 156);
            this.panel5.TabIndex = 2;
            // 
            // KBM_volume_SET
            // 
            this.KBM_volume_SET.Location = new System.Drawing.Point(216, 69);
            this.KBM_volume_SET.Name = "KBM_volume_SET";
            this.KBM_volume_SET.Size = new System.Drawing.Size(190, 24);
            this.KBM_volume_SET.TabIndex = 8;
            this.KBM_volume_SET.Text = "Установить уровень громкости";
            this.KBM_volume_SET.UseVisualStyleBackColor = true;
            this.KBM_volume_SET.Click += new System.EventHandler(this.KBM_volume_SET_Click);
            // 
            // KBM_brightness_SET
            // 
            this.KBM_brightness_SET.Location = new System.Drawing.Point(216, 35);
            this.KBM_brightness_SET.Name = "KBM_brightness_SET";
            this.KBM_brightness_SET.Size = new System.Drawing.Size(190, 23);
            this.KBM_brightness_SET.TabIndex = 7;
            this.KBM_brightness_SET.Text = "Установить уровень яркости";
            this.KBM_brightness_SET.UseVisualStyleBackColor = true;
            this.KBM_brightness_SET.Click += new System.EventHandler(this.KBM_brightness_SET_Click);
            // 
            // KBM_volume
            // 
            this.KBM_volume.Location = new System.Drawing.Point(127, 69);
            this.KBM_volume.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.KBM_volume.Name = "KBM_volume";
            this.KBM_volume.Size = new System.Drawing.Size(83, 23);
            this.KBM_volume.TabIndex = 6;
            this.KBM_volume.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // KBM_brightness
            // 
            this.KBM_brightness.Location = new System.Drawing.Point(127, 35);
            this.KBM_brightness.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.KBM_brightness.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.KBM_brightness.Name = "KBM_brightness";
            this.KBM_brightness.Size = new System.Drawing.Size(83, 23);
            this.KBM_brightness.TabIndex = 5;
            this.KBM_brightness.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(3, 74);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(118, 15);
            this.label29.TabIndex = 4;
            this.label29.Text = "Уровень громкости:";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(3, 37);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(103, 15);
            this.label28.TabIndex = 3;
            this.label28.Text = "Уровень яркости:";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(3, 1);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(182, 15);
            this.label27.TabIndex = 0;
            this.label27.Text = "Установка яркости и громкости";
            // 
            // panel9
            // 
            this.panel9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel9.Controls.Add(this.KBM_AU_Green);
            this.panel9.Controls.Add(this.KBM_AU_Red);
            this.panel9.Controls.Add(this.KBM_RR_Green);
            this.panel9.Controls.Add(this.KBM_RR_Red);
            this.panel9.Controls.Add(this.KBMGreenSec);
            this.panel9.Controls.Add(this.KBMRedSec);
            this.panel9.Controls.Add(this.KBMTeslMode);
            this.panel9.Controls.Add(this.KBMStartGreen);
            this.panel9.Controls.Add(this.KBMOffTablo);
            this.panel9.Controls.Add(this.KBMStartRed);
            this.panel9.Controls.Add(this.label16);
            this.panel9.Location = new System.Drawing.Point(5, 165);
            this.panel9.Margin = new System.Windows.Forms.Padding(2);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(784, 178);
            this.panel9.TabIndex = 1;
            // 
            // KBM_AU_Green
            // 
            this.KBM_AU_Green.Location = new System.Drawing.Point(352, 139);
            this.KBM_AU_Green.Name = "KBM_AU_Green";
            this.KBM_AU_Green.Size = new System.Drawing.Size(210, 23);
            this.KBM_AU_Green.TabIndex = 9;
            this.KBM_AU_Green.Text = "Адаптивный режим, зеленый цвет";
            this.KBM_AU_Green.UseVisualStyleBackColor = true;
            this.KBM_AU_Green.Click += new System.EventHandler(this.KBM_AU_Green_Click);
            // 
            // KBM_AU_Red
            // 
            this.KBM_AU_Red.Location = new System.Drawing.Point(352, 99);
            this.KBM_AU_Red.Name = "KBM_AU_Red";
            this.KBM_AU_Red.Size = new System.Drawing.Size(210, 23);
            this.KBM_AU_Red.TabIndex = 8;
            this.KBM_AU_Red.Text = "Адаптивный режим, красный цвет";
            this.KBM_AU_Red.UseVisualStyleBackColor = true;
            this.KBM_AU_Red.Click += new System.EventHandler(this.KBM_AU_Red_Click);
            // 
            // KBM_RR_Green
            // 
            this.KBM_RR_Green.Location = new System.Drawing.Point(352, 58);
            this.KBM_RR_Green.Name = "KBM_RR_Green";
            this.KBM_RR_Green.Size = new System.Drawing.Size(210, 23);
            this.KBM_RR_Green.TabIndex = 7;
            this.KBM_RR_Green.Text = "Ручной режим, зеленый цвет";
            this.KBM_RR_Green.UseVisualStyleBackColor = true;
            this.KBM_RR_Green.Click += new System.EventHandler(this.KBM_RR_Green_Click);
            // 
            // KBM_RR_Red
            // 
            this.KBM_RR_Red.Location = new System.Drawing.Point(352, 18);
            this.KBM_RR_Red.Name = "KBM_RR_Red";
            this.KBM_RR_Red.Size = new System.Drawing.Size(210, 23);
            this.KBM_RR_Red.TabIndex = 6;
            this.KBM_RR_Red.Text = "Ручной режим, красный цвет";
            this.KBM_RR_Red.UseVisualStyleBackColor = true;
            this.KBM_RR_Red.Click += new System.EventHandler(this.KBM_RR_Red_Click);
            // 
            // KBMGreenSec
            // 
            this.KBMGreenSec.Location = new System.Drawing.Point(197, 60);
            this.KBMGreenSec.Margin = new System.Windows.Forms.Padding(2);
            this.KBMGreenSec.Maximum = new decimal(new int[] { 199, 0, 0, 0 });
            this.KBMGreenSec.Name = "KBMGreenSec";
            this.KBMGreenSec.Size = new System.Drawing.Size(71, 23);
            this.KBMGreenSec.TabIndex = 5;
            this.KBMGreenSec.Value = new decimal(new int[] { 190, 0, 0, 0 });
            // 
            // KBMRedSec
            // 
            this.KBMRedSec.Location = new System.Drawing.Point(197, 20);
            this.KBMRedSec.Margin = new System.Windows.Forms.Padding(2);
            this.KBMRedSec.Maximum = new decimal(new int[] { 199, 0, 0, 0 });
            this.KBMRedSec.Name = "KBMRedSec";
            this.KBMRedSec.Size = new System.Drawing.Size(71, 23);
            this.KBMRedSec.TabIndex = 4;
            this.KBMRedSec.Value = new decimal(new int[] { 190, 0, 0, 0 });
            // 
            // KBMTeslMode
            // 
            this.KBMTeslMode.Location = new System.Drawing.Point(2, 138);
            this.KBMTeslMode.Margin = new System.Windows.Forms.Padding(2);
            this.KBMTeslMode.Name = "KBMTeslMode";
            this.KBMTeslMode.Size = new System.Drawing.Size(190, 24);
            this.KBMTeslMode.TabIndex = 3;
            this.KBMTeslMode.Text = "Включить режим теста";
            this.KBMTeslMode.UseVisualStyleBackColor = true;
            this.KBMTeslMode.Click += new System.EventHandler(this.Test_mode);
            // 
            // KBMStartGreen
            // 
            this.KBMStartGreen.Location = new System.Drawing.Point(2, 58);
            this.KBMStartGreen.Margin = new System.Windows.Forms.Padding(2);
            this.KBMStartGreen.Name = "KBMStartGreen";
            this.KBMStartGreen.Size = new System.Drawing.Size(190, 24);
            this.KBMStartGreen.TabIndex = 2;
            this.KBMStartGreen.Text = "Начать отсчет по зеленому";
            this.KBMStartGreen.UseVisualStyleBackColor = true;
            this.KBMStartGreen.Click += new System.EventHandler(this.KBMStartGreen_Click);
            // 
            // KBMOffTablo
            // 
            this.KBMOffTablo.Location = new System.Drawing.Point(2, 98);
            this.KBMOffTablo.Margin = new System.Windows.Forms.Padding(2);
            this.KBMOffTablo.Name = "KBMOffTablo";
            this.KBMOffTablo.Size = new System.Drawing.Size(190, 24);
            this.KBMOffTablo.TabIndex = 2;
            this.KBMOffTablo.Text = "Погасить табло";
            this.KBMOffTablo.UseVisualStyleBackColor = true;
            this.KBMOffTablo.Click += new System.EventHandler(this.KBMOffTablo_Click);
            // 
            // KBMStartRed
            // 
            this.KBMStartRed.Location = new System.Drawing.Point(2, 18);
            this.KBMStartRed.Margin = new System.Windows.Forms.Padding(2);
            this.KBMStartRed.Name = "KBMStartRed";
            this.KBMStartRed.Size = new System.Drawing.Size(190, 23);
            this.KBMStartRed.TabIndex = 1;
            this.KBMStartRed.Text = "Начать отсчет по красному";
            this.KBMStartRed.UseVisualStyleBackColor = true;
            this.KBMStartRed.Click += new System.EventHandler(this.KBMStartRed_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(2, 0);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(224, 15);
            this.label16.TabIndex = 0;
            this.label16.Text = "Тестирование табло обратного отсчета";
            // 
            // panel8
            // 
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel8.Controls.Add(this.KBMSetAdress);
            this.panel8.Controls.Add(this.KBMWideAdress);
            this.panel8.Controls.Add(this.KBMAdress);
            this.panel8.Controls.Add(this.label15);
            this.panel8.Controls.Add(this.label14);
            this.panel8.Location = new System.Drawing.Point(5, 5);
            this.panel8.Margin = new System.Windows.Forms.Padding(2);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(348, 156);
            this.panel8.TabIndex = 0;
            this.panel8.Paint += new System.Windows.Forms.PaintEventHandler(this.panel8_Paint);
            // 
            // KBMSetAdress
            // 
            this.KBMSetAdress.Location = new System.Drawing.Point(38, 111);
            this.KBMSetAdress.Margin = new System.Windows.Forms.Padding(2);
            this.KBMSetAdress.Name = "KBMSetAdress";
            this.KBMSetAdress.Size = new System.Drawing.Size(242, 24);
            this.KBMSetAdress.TabIndex = 4;
            this.KBMSetAdress.Text = "Присвоить устройству текущий адрес";
            this.KBMSetAdress.UseVisualStyleBackColor = true;
            this.KBMSetAdress.Click += new System.EventHandler(this.KBMSetAdress_Click);
            // 
            // KBMWideAdress
            // 
            this.KBMWideAdress.AutoSize = true;
            this.KBMWideAdress.Location = new System.Drawing.Point(2, 61);
            this.KBMWideAdress.Margin = new System.Windows.Forms.Padding(2);
            this.KBMWideAdress.Name = "KBMWideAdress";
            this.KBMWideAdress.Size = new System.Drawing.Size(309, 34);
            this.KBMWideAdress.TabIndex = 3;
            this.KBMWideAdress.Text = "Отправка данных по широковещательному адресу\r\n(всем устройствам на линии)";
            this.KBMWideAdress.UseVisualStyleBackColor = true;
            // 
            // KBMAdress
            // 
            this.KBMAdress.Location = new System.Drawing.Point(164, 34);
            this.KBMAdress.Margin = new System.Windows.Forms.Padding(2);
            this.KBMAdress.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this.KBMAdress.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.KBMAdress.Name = "KBMAdress";
            this.KBMAdress.Size = new System.Drawing.Size(104, 23);
            this.KBMAdress.TabIndex = 2;
            this.KBMAdress.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(2, 36);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(157, 15);
            this.label15.TabIndex = 1;
            this.label15.Text = "Текущий адрес устройства:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(2, 0);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(66, 15);
            this.label14.TabIndex = 0;
            this.label14.Text = "Адресация";
            // 
            // UpdatePage
            // 
            this.UpdatePage.BackColor = System.Drawing.Color.Lavender;
            this.UpdatePage.Controls.Add(this.panel10);
            this.UpdatePage.Location = new System.Drawing.Point(4, 24);
            this.UpdatePage.Margin = new System.Windows.Forms.Padding(2);
            this.UpdatePage.Name = "UpdatePage";
            this.UpdatePage.Padding = new System.Windows.Forms.Padding(2);
            this.UpdatePage.Size = new System.Drawing.Size(794, 346);
            this.UpdatePage.TabIndex = 3;
            this.UpdatePage.Text = "Обновление ПО";
            // 
            // panel10
            // 
            this.panel10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel10.Controls.Add(this.RecoverycheckBox1);
            this.panel10.Controls.Add(this.labelVERSION);
            this.panel10.Controls.Add(this.GetVersionButton);
            this.panel10.Controls.Add(this.label19);
            this.panel10.Controls.Add(this.UpdateLabel);
            this.panel10.Controls.Add(this.UpdateProgress);
            this.panel10.Controls.Add(this.StartUpdate);
            this.panel10.Controls.Add(this.SelectFilePO);
            this.panel10.Controls.Add(this.label18);
            this.panel10.Controls.Add(this.label17);
            this.panel10.Location = new System.Drawing.Point(5, 5);
            this.panel10.Margin = new System.Windows.Forms.Padding(2);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(600, 307);
            this.panel10.TabIndex = 1;
            // 
            // RecoverycheckBox1
            // 
            this.RecoverycheckBox1.AutoSize = true;
            this.RecoverycheckBox1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.RecoverycheckBox1.Location = new System.Drawing.Point(397, 66);
            this.RecoverycheckBox1.Name = "RecoverycheckBox1";
            this.RecoverycheckBox1.Size = new System.Drawing.Size(185, 19);
            this.RecoverycheckBox1.TabIndex = 9;
            this.RecoverycheckBox1.Text = "Режим восстановления ПО";
            this.toolTip1.SetToolTip(this.RecoverycheckBox1, "Установите этот флажок, если в процессе обновления ПО произошел сбой.");
            this.RecoverycheckBox1.UseVisualStyleBackColor = true;
            this.RecoverycheckBox1.CheckedChanged += new System.EventHandler(this.RecoverycheckBox1_CheckedChanged);
            // 
            // labelVERSION
            // 
            this.labelVERSION.AutoSize = true;
            this.labelVERSION.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.labelVERSION.ForeColor = System.Drawing.Color.Red;
            this.labelVERSION.Location = new System.Drawing.Point(200, 67);
            this.labelVERSION.Name = "labelVERSION";
            this.labelVERSION.Size = new System.Drawing.Size(0, 15);
            this.labelVERSION.TabIndex = 8;
            this.labelVERSION.Tag = "0";
            // 
            // GetVersionButton
            // 
            this.GetVersionButton.Location = new System.Drawing.Point(26, 62);
            this.GetVersionButton.Name = "GetVersionButton";
            this.GetVersionButton.Size = new System.Drawing.Size(168, 24);
            this.GetVersionButton.TabIndex = 7;
            this.GetVersionButton.Text = "Прочитать версию ПО";
            this.GetVersionButton.UseVisualStyleBackColor = true;
            this.GetVersionButton.Click += new System.EventHandler(this.GetVersionButton_Click);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label19.Location = new System.Drawing.Point(26, 14);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(517, 45);
            this.label19.TabIndex = 6;
            this.label19.Text = resources.GetString("label19.Text");
            // 
            // UpdateLabel
            // 
            this.UpdateLabel.AutoSize = true;
            this.UpdateLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.UpdateLabel.ForeColor = System.Drawing.Color.Red;
            this.UpdateLabel.Location = new System.Drawing.Point(26, 262);
            this.UpdateLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.UpdateLabel.Name = "UpdateLabel";
            this.UpdateLabel.Size = new System.Drawing.Size(347, 15);
            this.UpdateLabel.TabIndex = 5;
            this.UpdateLabel.Text = "Идет обновление ПО! Не отключайте питание устройства!";
            this.UpdateLabel.Visible = false;
            // 
            // UpdateProgress
            // 
            this.UpdateProgress.Location = new System.Drawing.Point(26, 226);
            this.UpdateProgress.Margin = new System.Windows.Forms.Padding(2);
            this.UpdateProgress.Name = "UpdateProgress";
            this.UpdateProgress.Size = new System.Drawing.Size(365, 23);
            this.UpdateProgress.TabIndex = 4;
            this.UpdateProgress.Visible = false;
            // 
            // StartUpdate
            // 
            this.StartUpdate.Enabled = false;
            this.StartUpdate.Location = new System.Drawing.Point(222, 184);
            this.StartUpdate.Margin = new System.Windows.Forms.Padding(2);
            this.StartUpdate.Name = "StartUpdate";
            this.StartUpdate.Size = new System.Drawing.Size(168, 24);
            this.StartUpdate.TabIndex = 3;
            this.StartUpdate.Text = "Обновить ПО";
            this.StartUpdate.UseVisualStyleBackColor = true;
            this.StartUpdate.Click += new System.EventHandler(this.StartUpdate_Click);
            // 
            // SelectFilePO
            // 
            this.SelectFilePO.Location = new System.Drawing.Point(26, 184);
            this.SelectFilePO.Margin = new System.Windows.Forms.Padding(2);
            this.SelectFilePO.Name = "SelectFilePO";
            this.SelectFilePO.Size = new System.Drawing.Size(168, 24);
            this.SelectFilePO.TabIndex = 2;
            this.SelectFilePO.Text = "Выбрать файл ПО";
            this.SelectFilePO.UseVisualStyleBackColor = true;
            this.SelectFilePO.Click += new System.EventHandler(this.SelectFilePO_Click);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(26, 126);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(561, 38);
            this.label18.TabIndex = 1;
            this.label18.Text = "Не выбран";
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label17.Location = new System.Drawing.Point(26, 92);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(80, 16);
            this.label17.TabIndex = 0;
            this.label17.Text = "Файл ПО:";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Intel HEX|*.hex";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(820, 390);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Конфигуратор Светофора 2";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tabControl1.ResumeLayout(false);
            this.communicationPage.ResumeLayout(false);
            this.Protocolpanel.ResumeLayout(false);
            this.Protocolpanel.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ConfigPage.ResumeLayout(false);
            this.ConfigPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.YarkostYellow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.YarkostGreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.YarkostRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UrovenZvuka)).EndInit();
            this.RipasTestPage.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RipasGreenMig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasGreenSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasRedSec)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RipasNewNomer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasNewGroup)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RipasCurrentNomer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RipasCurrentGroup)).EndInit();
            this.ElsistarTestPage.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ElsistarGreenSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ElsistarRedSec)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ElsistarNomerNapr)).EndInit();
            this.KbmTestPage.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.KBM_volume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KBM_brightness)).EndInit();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.KBMGreenSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KBMRedSec)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.KBMAdress)).EndInit();
            this.UpdatePage.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage communicationPage;
        private System.Windows.Forms.TabPage ConfigPage;
        private System.Windows.Forms.TabPage RipasTestPage;
        private System.Windows.Forms.TabPage UpdatePage;
        private System.Windows.Forms.ComboBox ProtocolBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CommunicationBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button GetProtocolbutton;
        private System.Windows.Forms.TabPage ElsistarTestPage;
        private System.Windows.Forms.TabPage KbmTestPage;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox RipasWideNomer;
        private System.Windows.Forms.CheckBox RipasWideGroup;
        private System.Windows.Forms.NumericUpDown RipasCurrentNomer;
        private System.Windows.Forms.NumericUpDown RipasCurrentGroup;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button ShowRipasCurrentNomer;
        private System.Windows.Forms.Button ShowRipasCurrentGroup;
        private System.Windows.Forms.Button RipasSetNewNomer;
        private System.Windows.Forms.Button RipasSetNewGroup;
        private System.Windows.Forms.NumericUpDown RipasNewNomer;
        private System.Windows.Forms.NumericUpDown RipasNewGroup;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button RipasOU;
        private System.Windows.Forms.Button RipasAU;
        private System.Windows.Forms.Button RipasRU;
        private System.Windows.Forms.Button RipasTestMode;
        private System.Windows.Forms.Button RipasOffTablo;
        private System.Windows.Forms.NumericUpDown RipasGreenMig;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown RipasGreenSec;
        private System.Windows.Forms.NumericUpDown RipasRedSec;
        private System.Windows.Forms.Button RipasStartGreen;
        private System.Windows.Forms.Button RipasStartRed;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel Protocolpanel;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Button ElsistarSetNomerNapr;
        private System.Windows.Forms.Button ElsistarShowNomerNapr;
        private System.Windows.Forms.NumericUpDown ElsistarNomerNapr;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown ElsistarGreenSec;
        private System.Windows.Forms.NumericUpDown ElsistarRedSec;
        private System.Windows.Forms.Button ElsistarStartGreen;
        private System.Windows.Forms.Button ElsistarStartRed;
        private System.Windows.Forms.Button ElsistarTestMode;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.NumericUpDown KBMGreenSec;
        private System.Windows.Forms.NumericUpDown KBMRedSec;
        private System.Windows.Forms.Button KBMTeslMode;
        private System.Windows.Forms.Button KBMStartGreen;
        private System.Windows.Forms.Button KBMOffTablo;
        private System.Windows.Forms.Button KBMStartRed;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Button KBMSetAdress;
        private System.Windows.Forms.CheckBox KBMWideAdress;
        private System.Windows.Forms.NumericUpDown KBMAdress;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Button StartUpdate;
        private System.Windows.Forms.Button SelectFilePO;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label UpdateLabel;
        private System.Windows.Forms.ProgressBar UpdateProgress;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Button WriteConfig;
        private System.Windows.Forms.Button ReadConfig;
        private System.Windows.Forms.CheckBox Too3RazrOn;
        private System.Windows.Forms.CheckBox ObuchenieOn;
        private System.Windows.Forms.CheckBox NolOn;
        private System.Windows.Forms.CheckBox ProcherkiOn;
        private System.Windows.Forms.CheckBox ZvukOn;
        private System.Windows.Forms.CheckBox AnimationOn;
        private System.Windows.Forms.CheckBox GreenOtschetOn;
        private System.Windows.Forms.CheckBox RedOtschetOn;
        private System.Windows.Forms.ComboBox PovedenieTablo;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox ProtocolSetect;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Button TestMode;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown YarkostGreen;
        private System.Windows.Forms.NumericUpDown YarkostRed;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.NumericUpDown UrovenZvuka;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.NumericUpDown YarkostYellow;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.NumericUpDown KBM_volume;
        private System.Windows.Forms.NumericUpDown KBM_brightness;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Button KBM_volume_SET;
        private System.Windows.Forms.Button KBM_brightness_SET;
        private System.Windows.Forms.Button KBM_AU_Green;
        private System.Windows.Forms.Button KBM_AU_Red;
        private System.Windows.Forms.Button KBM_RR_Green;
        private System.Windows.Forms.Button KBM_RR_Red;
        private System.Windows.Forms.Label labelVERSION;
        private System.Windows.Forms.Button GetVersionButton;
        private System.Windows.Forms.CheckBox RecoverycheckBox1;
    }
}
