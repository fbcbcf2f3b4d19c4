/*
 * Drives a serial-port tool that configures and tests a countdown display. On load it opens the
 * first listed port, and the protocol chosen by hand or found by GetProtocolbutton_Click sets the
 * baud rate and parity and decides which tab pages are shown. All handlers share one SerialPort
 * field, and device exchanges run on the UI thread except the firmware upload, which
 * StartUpdate_Click moves to a worker thread after disabling the tabs. Service commands are text
 * such as "svc cfg1" followed by a Create_CRC check byte and 0x0D, and replies are read up to 0x0D
 * and verified with Crc. The version read by GetVersionButton_Click gates configuration reading,
 * configuration writing and firmware file selection, and openFileDialog1_FileOk fills bin_file1,
 * addrinit and addr, which Update_firmware then sends.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace Configurator_2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Firmware image indexed directly by the 16-bit address of each data record, so it covers
        /// 0x0000 to 0xFFFF. It is not cleared between file selections; only bytes covered by data
        /// records are overwritten.
        /// </summary>
        byte[] bin_file1 = new byte[0x10000];
        /// <summary>
        /// The single port every handler uses. Its name comes from CommunicationBox, its speed and
        /// parity from the protocol selection, and its timeouts from Form1_Load and
        /// Update_firmware.
        /// </summary>
        SerialPort port = new SerialPort();
        /// <summary>
        /// In one branch of Update_firmware this value is sent as four big-endian bytes after the
        /// 0x45 command.
        /// </summary>
        uint end_flash_erase_addres = 0x0800FC00;
        /// <summary>
        /// Set by GetVersionButton_Click: false at its start and on any failure, true only after a
        /// reply passes its checksum. ReadConfig_Click, WriteConfig_Click and
        /// openFileDialog1_FileOk call that method and stop when this stays false.
        /// </summary>
        bool get_ver_ok = false;
        /// <summary>
        /// Address just past the last data byte loaded by openFileDialog1_FileOk; Update_firmware
        /// sends up to it and uses it as the progress maximum.
        /// </summary>
        long addr;
        /// <summary>
        /// Address of the first data record in the file; the signature search, the version search
        /// and the upload all start here.
        /// </summary>
        long addrinit;
        /// <summary>
        /// True while a port opened by this form is in use. WndProc resets the window only when
        /// this is set, and the handlers that close the port on purpose clear it first, so their
        /// closings are not treated as a device removal.
        /// </summary>
        bool Device_Ready = false;

        /// <summary>
        /// Every window message passes through here; only a completed device removal while the port
        /// is no longer open changes any state.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            var message = m.Msg;
            if ((message == 0x0219) && ((int)m.WParam == 0x00008004) && Device_Ready && !port.IsOpen)  // 0x0219 = WM_DEVICECHANGE, 0x8004 = DBT_DEVICEREMOVECOMPLETE
            {
                // The window goes back to its startup state: only the connection page stays, the
                // protocol and port selections are cleared, and writing stays disabled until a new
                // configuration read.
                MessageBox.Show("Порт неожиданно закрылся!\n Возможно адаптер был отключен от ПК.");
                Device_Ready = false;
                tabControl1.TabPages.Remove(ConfigPage);
                tabControl1.TabPages.Remove(RipasTestPage);
                tabControl1.TabPages.Remove(ElsistarTestPage);
                tabControl1.TabPages.Remove(KbmTestPage);
                tabControl1.TabPages.Remove(UpdatePage);
                Protocolpanel.Enabled = false;
                ProtocolBox.SelectedIndex = -1;
                CommunicationBox.SelectedIndex = -1;
                WriteConfig.Enabled = false;
            }
            // Every message, the handled removal included, still goes to the default handling.
            base.WndProc(ref m);
        }

        public Form1()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only the connection page is shown at start; ProtocolBox_SelectionChangeCommitted adds
        /// the other pages back once a protocol is chosen.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            tabControl1.TabPages.Remove(ConfigPage);
            tabControl1.TabPages.Remove(RipasTestPage);
            tabControl1.TabPages.Remove(ElsistarTestPage);
            tabControl1.TabPages.Remove(KbmTestPage);
            tabControl1.TabPages.Remove(UpdatePage);
            Protocolpanel.Enabled = false;
            ProtocolBox.SelectedIndex = -1;
            // Baud rate and parity are left to the protocol selection; these settings hold for all
            // protocols. Update_firmware raises the timeouts to 3000 ms and sets them back to 1000
            // ms.
            port.ReadTimeout = 1000;
            port.WriteTimeout = 1000;
            port.DataBits = 8;
            port.StopBits = StopBits.One;


            CommunicationBox.Items.AddRange(SerialPort.GetPortNames());
            if (CommunicationBox.Items.Count > 0)
            {
                CommunicationBox.SelectedIndex = 0;
                port.PortName = CommunicationBox.Items[0].ToString();
                

                // The first listed port is opened at once. If another program holds it, the
                // selection is cleared and the protocol panel stays disabled, so the user must
                // pick a port by hand.
                try
                {
                    port.Open();
                    if (port.IsOpen)
                    {
                        Device_Ready = true;
                        Protocolpanel.Enabled = true;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    CommunicationBox.SelectedIndex = -1;
                }

            }
            else MessageBox.Show("Нет доступных портов для связи с устройством!\nВозможно адаптер для связи с устройством отключен от ПК или для него не установлены драйверы.");
        }

        /// <summary>
        /// Sum of all bytes modulo 256, masked after each step. A reply payload followed by its
        /// check byte, or a whole HEX record including its checksum, sums to 0 when intact.
        /// Example: bytes 0x90 and 0x80 give 0x110 &amp; 0xFF = 0x10.
        /// </summary>
        public int Crc(byte[] b)
        {
            int crc = 0;
            for (int i = 0; i < b.Length; i++)
            {
                crc = (crc + b[i]) & 0xff;
            }
            return crc;
        }


        /// <summary>
        /// Check byte for outgoing text commands. The low bytes of all characters are summed modulo
        /// 256 and negated, so characters plus check byte sum to 0. Example: a byte sum of 0xA3
        /// gives 0x100 - 0xA3 = 0x5D. Callers send it right after the text and before 0x0D.
        /// </summary>
        public byte Create_CRC(char[] b)
        {
            byte crc = 0;
            for (int i = 0; i < b.Length; i++)
                crc += (byte)(b[i] & 0xff);
            return (byte)(0 - crc);
        }

        /// <summary>
        /// Same negated 8-bit sum as Create_CRC, over bytes. The callers pass the whole five-byte
        /// frame while its last byte is still 0, so in effect it covers only the first four bytes.
        /// </summary>
        public byte KBM_CRC(byte[] b)
        {
            byte crc = 0;
            for (int i = 0; i < b.Length; i++)
                crc += (byte)(b[i] & 0xff);
            return (byte)(0 - crc);
        }

        /// <summary>
        /// Packs a command and a value into two bytes. The value's two low bits go to bits 6-7 of
        /// the first byte, the command is ORed into the low bits, and value bits 2-9 form the
        /// second byte. The command must stay below 64 to keep out of bits 6-7; callers here use 0
        /// to 14. Example: command 2 with value 190 (0xBE) gives 0x80 | 0x02 = 0x82, then 190
        /// &gt;&gt; 2 = 0x2F.
        /// </summary>
        public byte[] KBM_frame(int cmd, int time)
        {
            byte[] bytes = new byte[2];
            bytes[0] = (byte)(((time << 6) & 0xc0) | cmd);
            bytes[1] = (byte)((time >> 2) & 0xff);
            return bytes;
        }


        /// <summary>
        /// The file is checked and loaded in openFileDialog1_FileOk, which the dialog raises when a
        /// file is confirmed; nothing more happens here after ShowDialog returns.
        /// </summary>
        private void SelectFilePO_Click(object sender, EventArgs e)  //функция выбора файла прошивки
        {
            openFileDialog1.ShowDialog();
        }

        /// <summary>
        /// 8-bit checksum for the text frames of the Ripas buttons. Each character is added, the
        /// sum is shifted left one bit, everything above bit 7 is added back at the low end, and
        /// the result is masked to 8 bits. Example for "#x": 0x23 gives 0x46; adding 0x78 gives
        /// 0xBE, shifted 0x17C, plus 1 gives 0x17D, masked 0x7D.
        /// </summary>
        public byte RIPAScrc(char[] data)
        {
            var crc = 0;
            var length = data.Length;
            var p = 0;
            while (length > 0)
            {
                crc = crc + data[p++];
                crc <<= 1;
                crc = crc + (crc >> 8);
                crc = crc & 0xFF;
                length--;
            }
            return (byte)(crc);
        }

        /// <summary>
        /// Plain sum of the first length bytes modulo 256, not negated. The Elsistar frames pass 28
        /// and store the result in byte 28.
        /// </summary>
        public byte ELSI_crc(byte[] data, int length)
        {
            var crc = 0;
            var p = 0;
            while (length > 0)
            {
                crc += data[p++];
                crc &= 0xFF;
                length--;
            }
            return (byte)(crc);
        }

        /// <summary>
        /// Validates the chosen Intel HEX file line by line and loads it into bin_file1. When the
        /// end-of-file record is reached, it decides whether the file may be uploaded. Outside
        /// recovery mode the device version is read first and kept in soft_ver for the
        /// compatibility search.
        /// </summary>
        private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This byte sequence must appear somewhere in the loaded range for the file to be
            // accepted, in recovery mode as well.
            var firm_ver1 = new byte[] { 0x50, 0x72, 0x6F, 0x74, 0x6F, 0x6E, 0x4F, 0x72, 0x65, 0x6C };
            var signatureFound = false;
            var versionMatches = false;
            // Lets the first data record set addrinit; later records only advance addr.
            var get_extended_addr = true;
            // In recovery mode this stays eight NUL characters; the compatibility loop then stops
            // before reading it.
            char[] soft_ver = new char[8];
            if (!RecoverycheckBox1.Checked)
            {
                GetVersionButton_Click(this, null);
                if (!get_ver_ok)
                {
                    MessageBox.Show("Невозможно выбрать файл ПО, так как\nтекущая версия ПО устройства не определена!\nПроверьте наличие питания устройства,\nа также стабильность связи с ПК");
                    return;
                }
                // labelVERSION.Text is the string GetVersionButton_Click built, with a NUL in
                // place of its last payload byte.
                soft_ver = labelVERSION.Text.ToCharArray();
            }
            var chekbsum = new byte[256];
            var sr = new System.IO.StreamReader(openFileDialog1.FileName);
            while (sr.Peek() != -1)
            {
                var str = sr.ReadLine();
                // ":00000001FF" is the Intel HEX end-of-file record. The checks run only once it
                // is reached, so a file without it leaves the label and the update button as they
                // were.
                if (str.Equals(":00000001FF"))
                {
                    // Searches the loaded range for the firm_ver1 byte sequence. signatureFound ends true
                    // only if all its bytes match at one position.
                    for (long i = addrinit; i < addr; i++)
                    {
                        if (bin_file1[i] == firm_ver1[0])
                        {
                            for (var j = 0; j < firm_ver1.Length; j++)
                            {
                                if (firm_ver1[j] == bin_file1[j + i])
                                {
                                    signatureFound = true;
                                }
                                else
                                {
                                    signatureFound = false;
                                    break;
                                }
                            }
                        }
                        if (signatureFound) break;
                    }
                    // For each position i, the first rule whose device-version test holds decides
                    // whether to go on to the next i or accept. A version that starts 1.0. or 2.0.
                    // and is shorter than seven characters needs the same digit and a dot at i.
                    // One with P or T as seventh character needs "1." at i and that letter at i +
                    // 6. A version starting "2." that fits no earlier rule needs "2." at i and M
                    // at i + 6.
                    for (long i = addrinit; i < addr; i++)
                    {
                        // Recovery mode accepts any version but still needs the signature found
                        // above.
                        if (RecoverycheckBox1.Checked) { versionMatches = true; break; }
                        if ((soft_ver[0] == '1') && (soft_ver[1] == '.') && (soft_ver[2] == '0') && (soft_ver[3] == '.') && (soft_ver.Length < 7))
                        {
                            if ((bin_file1[i] != '1') || (bin_file1[i + 1] != '.')) continue; versionMatches = true; break;
                        }
                        if ((soft_ver[0] == '2') && (soft_ver[1] == '.') && (soft_ver[2] == '0') && (soft_ver[3] == '.') && (soft_ver.Length < 7))
                        {
                            if ((bin_file1[i] != '2') || (bin_file1[i + 1] != '.')) continue; versionMatches = true; break;
                        }
                        if ((soft_ver[0] == '1') && (soft_ver[1] == '.') && (soft_ver[6] == 'P'))
                        {
                            if ((bin_file1[i] != '1') || (bin_file1[i + 1] != '.') || (bin_file1[i + 6] != 'P')) continue; versionMatches = true; break;
                        }
                        if ((soft_ver[0] == '1') && (soft_ver[1] == '.') && (soft_ver[6] == 'T'))
                        {
                            if ((bin_file1[i] != '1') || (bin_file1[i + 1] != '.') || (bin_file1[i + 6] != 'T')) continue; versionMatches = true; break;
                        }
                        if ((soft_ver[0] == '2') && (soft_ver[1] == '.') && (bin_file1[i] == '2') && (bin_file1[i + 1] == '.') && (bin_file1[i + 6] == 'M')) { versionMatches = true; break; }
                    }
                    if (!signatureFound || !versionMatches)
                    {
                        // A rejection clears the chosen file and disables the update button, so an
                        // earlier accepted selection no longer counts.
                        MessageBox.Show("Данный файл не предназначен для данного оборудования!"); label18.Text = "Не выбран."; StartUpdate.Enabled = false; sr.Close(); return;
                    }
                    else
                    {
                        MessageBox.Show("Файл успешно прочитан.");
                        label18.Text = openFileDialog1.FileName;
                        StartUpdate.Enabled = true;
                        sr.Close();
                        sr.Dispose();
                        return;
                    }
                }
                // An empty line, an odd length, a character that is not hex, or a record shorter
                // than its count, address, type, data and checksum mark the file as damaged.
                var hex = str.Trim(':');
                var valid = hex.Length > 0 && hex.Length % 2 == 0;
                // Each pair of hex digits becomes one byte: [0] is the count, [1] and [2] the
                // address high and low, [3] the record type, then count data bytes and the
                // checksum. Example: a record with count 0x10 needs 16 + 5 = 21 bytes, which is 42
                // hex digits.
                chekbsum = new byte[hex.Length / 2];
                for (int k = 0; valid && k < chekbsum.Length; k++)
                    valid = byte.TryParse(hex.Substring(k * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out chekbsum[k]);
                if (!valid || chekbsum.Length < chekbsum[0] + 5)
                {
                    MessageBox.Show("Файл поврежден или имеет не верный формат!"); label18.Text = "Не выбран."; StartUpdate.Enabled = false; sr.Close(); return;
                }
                // Only type 0 data records are checksum-tested and stored. Other record types,
                // extended address records included, are skipped, so addresses stay within the
                // 16-bit range of bin_file1.
                if (chekbsum[3] == 0)
                {
                    // An intact record sums to 0 over all its bytes, checksum included.
                    if (Crc(chekbsum) != 0)
                    {
                        MessageBox.Show("Файл поврежден или имеет не верный формат!"); label18.Text = "Не выбран."; StartUpdate.Enabled = false; sr.Close(); return;
                    }
                    var count = chekbsum[0];
                    // The record address is big-endian, and addr advances one per data byte, so
                    // afterwards it points just past this record. Example: address bytes 0x01 0x20
                    // with count 16 leave addr = 0x0130.
                    addr = ((chekbsum[1] & 0xff) << 8) | (chekbsum[2] & 0xff);
                    if (get_extended_addr)
                    {
                        addrinit = addr; get_extended_addr = false;
                    }
                    for (var i = 0; i < count; i++)
                    {
                        // Data bytes start at index 4, after the count, the two address bytes and
                        // the type.
                        bin_file1[addr] = chekbsum[(i + 4)];
                        addr += 1;
                    }
                }
            }
            sr.Close();
        }

        /// <summary>
        /// Releases the port when the window closes, so other programs can open it.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            port.Close();
            Device_Ready = false;
        }

        /// <summary>
        /// Refreshes the list on each click so adapters plugged in after start appear. Clearing the
        /// items also clears the current selection, while the open port stays as it was.
        /// </summary>
        private void CommunicationBox_MouseClick(object sender, MouseEventArgs e)
        {
            CommunicationBox.Items.Clear();
            CommunicationBox.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Switching ports first closes the open one and returns the window to the connection page
        /// only, so a protocol must be chosen again for the new port.
        /// </summary>
        private void CommunicationBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (port.IsOpen)
            {
                port.Close();
                Device_Ready = false;
                ProtocolBox.SelectedIndex = -1;
                tabControl1.TabPages.Remove(ConfigPage);
                tabControl1.TabPages.Remove(RipasTestPage);
                tabControl1.TabPages.Remove(ElsistarTestPage);
                tabControl1.TabPages.Remove(KbmTestPage);
                tabControl1.TabPages.Remove(UpdatePage);
                Protocolpanel.Enabled = false;
                WriteConfig.Enabled = false;
            }

            if (CommunicationBox.Items.Count > 0)
            {
                // The new port keeps the data bits, stop bits and timeouts from Form1_Load, and
                // the speed and parity of the last protocol selection.
                port.PortName = CommunicationBox.SelectedItem.ToString();

                try
                {
                    // Success enables only the protocol panel; the other pages wait for a protocol
                    // choice.
                    port.Open();
                    if (port.IsOpen)
                    {
                        Device_Ready = true;
                        Protocolpanel.Enabled = true;
                    }

                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("Выбранный порт занят!\nЗакройте все приложения, использующие данный порт и выберите его заново.");
                    CommunicationBox.SelectedIndex = -1;
                }

            }

        }


        /// <summary>
        /// Uploads bin_file1 from addrinit to addr through the device's loader. It sends a service
        /// reset at the protocol speed, then runs a byte-command exchange at 19200 baud without
        /// parity in which each command waits for one reply character. It runs on the worker thread
        /// started by StartUpdate_Click, so controls are changed only through BeginInvoke.
        /// </summary>
        private void Update_firmware()
        {
            // Longer timeouts for the loader exchange; each return below sets them back to 1000
            // ms.
            port.ReadTimeout = 3000;
            port.WriteTimeout = 3000;
            // A failed update sets the protocol's line settings back, as the pages stay shown.
            var baudRate = port.BaudRate;
            var parity = port.Parity;
            var firmware_update_ok = false;
            try
            {
                var age = 0;
                var count = new byte[256];
                var buff = new char[256];
                // The reset command is sent as text plus check byte and 0x0D at the protocol's
                // speed and parity. After a 100 ms pause the port switches to 19200 baud without
                // parity for the rest of the exchange.
                var firstkada = "svc reset".ToCharArray();
                port.Write(firstkada, 0, firstkada.Length);
                count[0] = Create_CRC(firstkada);
                count[1] = 0x0d;
                port.Write(count, 0, 2);
                System.Threading.Thread.Sleep(100);
                port.BaudRate = 19200;
                port.Parity = Parity.None;
                count[0] = 0x53;
                port.Write(count, 0, 1);
                // Seven reply characters are read; only the first three choose the erase command
                // below.
                buff[0] = (char)port.ReadChar();
                buff[1] = (char)port.ReadChar();
                buff[2] = (char)port.ReadChar();
                buff[3] = (char)port.ReadChar();
                buff[4] = (char)port.ReadChar();
                buff[5] = (char)port.ReadChar();
                buff[6] = (char)port.ReadChar();
                // One reply branch sends 0x45 followed by end_flash_erase_addres in big-endian
                // order (0x08, 0x00, 0xFC, 0x00). The other sends the two bytes 0x54 0x45. Either
                // way one acknowledgement character is read.
                if ((buff[0] == 'W') && (buff[1] == 'C') && (buff[2] == 'H'))
                {
                    count[0] = 0x45;
                    count[1] = (byte)((end_flash_erase_addres >> 24) & 0xff);
                    count[2] = (byte)((end_flash_erase_addres >> 16) & 0xff);
                    count[3] = (byte)((end_flash_erase_addres >> 8) & 0xff);
                    count[4] = (byte)(end_flash_erase_addres & 0xff);
                    port.Write(count, 0, 5);
                    port.ReadChar();
                }
                else
                {
                    count[0] = 0x54;
                    count[1] = 0x45;
                    port.Write(count, 0, 2);
                    port.ReadChar();
                }

                // Each of the next three commands is followed by one reply character that is read
                // and discarded. A missing reply ends this pass with a TimeoutException after 3000
                // ms.
                count[0] = 0x65;
                port.Write(count, 0, 1);
                port.ReadChar();
                count[0] = 0x41;
                count[1] = 0x00;
                count[2] = 0x00;
                port.Write(count, 0, 3);
                port.ReadChar();
                count[0] = 0x62;
                port.Write(count, 0, 1);
                port.ReadChar();

                // The loader then sends the block size as two bytes, high byte first; for example,
                // 0x01 0x00 gives 256.
                age = port.ReadByte() << 8;
                age |= port.ReadByte();

                // The progress bar runs from 0 to addr and is set to each block's start address.
                // When the image does not begin at address 0, it therefore starts near addrinit.
                BeginInvoke((MethodInvoker)(() => { UpdateProgress.Value = 0; UpdateProgress.Maximum = (int)(addr); UpdateProgress.Visible = true; UpdateLabel.Visible = true; }));

                // Each block is framed as 0x42, size high, size low, 0x46, then the data, and one
                // reply character is awaited before the next block. The last block is cut to what
                // remains. Example: with addrinit 0, addr 1000 and size 256, blocks start at 0,
                // 256, 512 and 768, and the last one is 232 bytes.
                for (var adress = (int)addrinit; adress < addr; adress += age)
                {
                    count[0] = 0x42;
                    if ((adress + age) >= addr) age = (int)(addr - adress);
                    count[1] = (byte)(age >> 8);
                    count[2] = (byte)(age & 0xff);
                    count[3] = 0x46;
                    port.Write(count, 0, 4);
                    port.Write(bin_file1, adress, age);
                    port.ReadChar();
                    BeginInvoke((MethodInvoker)(() => { UpdateProgress.Value = adress; }));
                }

                // After success only the connection page remains and the protocol selection is
                // cleared. The port is left at 19200 baud without parity until a protocol is
                // chosen again.
                BeginInvoke((MethodInvoker)(() => { UpdateProgress.Visible = false; UpdateLabel.Visible = false; tabControl1.TabPages.Remove(ConfigPage);
                    tabControl1.TabPages.Remove(RipasTestPage);
                    tabControl1.TabPages.Remove(ElsistarTestPage);
                    tabControl1.TabPages.Remove(KbmTestPage);
                    tabControl1.TabPages.Remove(UpdatePage);
                    ProtocolBox.SelectedIndex = -1;
                    WriteConfig.Enabled = false;

                }));

                MessageBox.Show("ПО обновлено.");


            }

            catch (TimeoutException)
            {
                // The flag selects the second pass below. A timeout anywhere in the first pass,
                // even after some blocks were sent, restarts the sequence from the reset command.
                firmware_update_ok = true;

            }
            catch (System.InvalidOperationException)
            {
                // A port error, such as a port that is no longer open, ends the update at once
                // with the protocol's speed, parity and timeouts restored.
                MessageBox.Show("Сбой обновления!\nОшибка порта!");
                BeginInvoke((MethodInvoker)(() => { UpdateProgress.Visible = false; UpdateLabel.Visible = false; }));
                port.BaudRate = baudRate; port.Parity = parity; port.ReadTimeout = 1000; port.WriteTimeout = 1000;
                return;
            }
            if (firmware_update_ok) // ----Обновление ПО устройства без перезагрузки--------
            {
                try
                {
                    // This pass repeats the sequence with an 80 ms pause. It does not inspect the
                    // 'S' reply and always sends "TE"; like the first pass it starts at addrinit.
                    var age = 0;
                    var count = new byte[256];
                    var firstkada = "svc reset".ToCharArray();
                    port.Write(firstkada, 0, firstkada.Length);
                    count[0] = Create_CRC(firstkada);
                    count[1] = 0x0d;
                    port.Write(count, 0, 2);
                    System.Threading.Thread.Sleep(80);
                    port.BaudRate = 19200;
                    port.Parity = Parity.None;
                    count[0] = 0x53;
                    port.Write(count, 0, 1);
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();
                    count[0] = 0x54;
                    count[1] = 0x45;
                    port.Write(count, 0, 2);
                    port.ReadChar();
                    count[0] = 0x65;
                    port.Write(count, 0, 1);
                    port.ReadChar();
                    count[0] = 0x41;
                    count[1] = 0x00;
                    count[2] = 0x00;
                    port.Write(count, 0, 3);
                    port.ReadChar();
                    count[0] = 0x62;
                    port.Write(count, 0, 1);
                    port.ReadChar();

                    age = port.ReadByte() << 8;
                    age |= port.ReadByte();

                    BeginInvoke((MethodInvoker)(() => { UpdateProgress.Value = 0; UpdateProgress.Maximum = (int)(addr); UpdateProgress.Visible = true; UpdateLabel.Visible = true; }));

                    // Same block framing and final-block trimming as in the first pass.
                    for (var adress = (int)addrinit; adress < addr; adress += age)
                    {
                        count[0] = 0x42;
                        if ((adress + age) >= addr) age = (int)(addr - adress);
                        count[1] = (byte)(age >> 8);
                        count[2] = (byte)(age & 0xff);
                        count[3] = 0x46;
                        port.Write(count, 0, 4);
                        port.Write(bin_file1, adress, age);
                        port.ReadChar();
                        BeginInvoke((MethodInvoker)(() => { UpdateProgress.Value = adress; }));
                    }

                    // Success here leaves the same state as a first-pass success.
                    BeginInvoke((MethodInvoker)(() => { UpdateProgress.Visible = false; UpdateLabel.Visible = false; 
                        tabControl1.TabPages.Remove(ConfigPage);
                        tabControl1.TabPages.Remove(RipasTestPage);
                        tabControl1.TabPages.Remove(ElsistarTestPage);
                        tabControl1.TabPages.Remove(KbmTestPage);
                        tabControl1.TabPages.Remove(UpdatePage);
                        ProtocolBox.SelectedIndex = -1;
                        WriteConfig.Enabled = false;
                    }));

                    MessageBox.Show("ПО обновлено.");

                }
                catch (TimeoutException)
                {
                    // A second timeout ends the update, with the protocol's speed, parity and 1000 ms
                    // timeouts set back.
                    firmware_update_ok = true;
                    MessageBox.Show("Сбой обновления!\nУстройство не отвечает!");
                    BeginInvoke((MethodInvoker)(() => { UpdateProgress.Visible = false; UpdateLabel.Visible = false; }));
                    port.BaudRate = baudRate; port.Parity = parity; port.ReadTimeout = 1000; port.WriteTimeout = 1000;
                    return;

                }
                catch (System.InvalidOperationException)
                {
                    MessageBox.Show("Сбой обновления!\nОшибка порта!");
                    BeginInvoke((MethodInvoker)(() => { UpdateProgress.Visible = false; UpdateLabel.Visible = false; }));
                    port.BaudRate = baudRate; port.Parity = parity; port.ReadTimeout = 1000; port.WriteTimeout = 1000;
                    return;
                }
            }
            // Reached after either pass succeeds; speed and parity stay at the loader's settings
            // until a protocol is selected again.
            port.ReadTimeout = 1000;
            port.WriteTimeout = 1000;
            return;
        }
        
        /// <summary>
        /// A separate thread keeps the window responding during the upload; the pages are disabled
        /// until it ends, so no other exchange shares the port with it.
        /// </summary>
        private void StartUpdate_Click(object sender, EventArgs e)
        {
            tabControl1.Enabled = false;
            System.Threading.Thread firmware_update = new System.Threading.Thread(() =>
            {
                // The finally re-enables the tabs even when Update_firmware ends with an exception
                // it does not catch. BeginInvoke hands the change to the UI thread that owns the
                // control.
                try { Update_firmware(); }
                finally { BeginInvoke((MethodInvoker)(() => { tabControl1.Enabled = true; })); }
            });
            firmware_update.Start();
        }

        /// <summary>
        /// Shows the pages and sets the line settings for the chosen protocol. All protocol pages
        /// are removed first, so inserting at indices 1 to 3, right after the connection page,
        /// never adds a page twice. Writing is disabled, so the configuration must be read again.
        /// GetProtocolbutton_Click also calls this directly, since setting SelectedItem in code
        /// does not raise SelectionChangeCommitted.
        /// </summary>
        private void ProtocolBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            tabControl1.TabPages.Remove(ConfigPage);
            tabControl1.TabPages.Remove(RipasTestPage);
            tabControl1.TabPages.Remove(ElsistarTestPage);
            tabControl1.TabPages.Remove(KbmTestPage);
            tabControl1.TabPages.Remove(UpdatePage);
            WriteConfig.Enabled = false;
            if (ProtocolBox.SelectedItem.Equals("РИПАС"))
            {
                tabControl1.TabPages.Insert(1, ConfigPage);
                tabControl1.TabPages.Insert(2, RipasTestPage);
                tabControl1.TabPages.Insert(3, UpdatePage);
                // 115200 baud without parity. The second and fourth items use 9600 with odd parity
                // and the third 19200 without parity, the same pairs GetProtocolbutton_Click
                // probes.
                port.BaudRate = 115200;
                port.Parity = Parity.None;
            }
            if (ProtocolBox.SelectedItem.Equals("ЭЛСИСТАР/ИНФОРМТЕХТРАНС"))
            {
                tabControl1.TabPages.Insert(1, ConfigPage);
                tabControl1.TabPages.Insert(2, ElsistarTestPage);
                tabControl1.TabPages.Insert(3, UpdatePage);
                port.BaudRate = 9600;
                port.Parity = Parity.Odd;
            }
            if(ProtocolBox.SelectedItem.Equals("КБМ"))
            {
                tabControl1.TabPages.Insert(1, ConfigPage);
                tabControl1.TabPages.Insert(2, KbmTestPage);
                tabControl1.TabPages.Insert(3, UpdatePage);
                port.BaudRate = 19200;
                port.Parity = Parity.None;
            }
            // The fourth item has no test page, so the update page moves up to index 2.
            if (ProtocolBox.SelectedItem.Equals("НЕТ"))
            {
                tabControl1.TabPages.Insert(1, ConfigPage);
                tabControl1.TabPages.Insert(2, UpdatePage);
                port.BaudRate = 9600;
                port.Parity = Parity.Odd;
            }

        }

        /// <summary>
        /// Finds the protocol by sending "svc cfg2" at each line setting in turn and reading the
        /// protocol code from the top three bits of the sixth reply byte. At 115200 without parity
        /// it expects 0, at 9600 odd 1 and then 7, and at 19200 without parity 2. A matching code
        /// selects the item and applies it through ProtocolBox_SelectionChangeCommitted. A checksum
        /// mismatch in any probe stops the search with an error message.
        /// </summary>
        private void GetProtocolbutton_Click(object sender, EventArgs e)
        {
            byte chksum = 0;
            var sendOffered = false;
            var age = 0;
            var count = new byte[10];
            var num = new byte[10];

            try //определяем протокол RIPAS
            {
                port.DiscardInBuffer(); // очистка входного порта от мусора
                port.BaudRate = 115200;
                port.Parity = Parity.None;
                var firstkada = "svc cfg2".ToCharArray();
                age = 0x00;
                port.Write(firstkada, 0, firstkada.Length);
                count[0] = Create_CRC(firstkada);
                count[1] = 0x0d;
                port.Write(count, 0, 2);
                System.Threading.Thread.Sleep(10);
                // Reads up to ten bytes until 0x0D. The byte before it is the check byte, and the
                // resize keeps only the bytes before the check byte. Example: six payload bytes,
                // the check byte and 0x0D put 0x0D at index 7, so num[6] becomes the check byte
                // and num[0..5] is kept.
                for (age = 0x00; age < 10; age++)
                {
                    num[age] = (byte)port.ReadByte();
                    if (num[age] == 0x0D)
                    {
                        chksum = num[age - 1];
                        Array.Resize(ref num, age - 1);
                        break;
                    }
                }
                // The check byte must equal the negated payload sum modulo 256; for example, a
                // payload summing to 0x234 needs 0xCC.
                if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при определении протокола!"); return; }

                // The top three bits of byte 5 hold the protocol code that WriteConfig_Click packs
                // into bits 5-7; code 0 is the first protocol item.
                if ((num[5] >> 5) == 0) //проверка бита протокола
                {
                    ProtocolBox.SelectedItem = "РИПАС";
                    MessageBox.Show("Протокол связи определен как РИПАС");
                    ProtocolBox_SelectionChangeCommitted(sender, e);
                    return;
                }

            }

            catch (TimeoutException)
            {
                // No reply at 115200 moves on to 9600 with odd parity; a timeout is the only way
                // the second probe runs.
                sendOffered = true;

            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Ошибка порта!");
                return;
            }


            if (sendOffered) // если связи по протоколу РИПАС нет, определяем протокол ЭЛСИСТАР/ИНФОРМТЕХТРАНС
            {
                sendOffered = false;
                try
                {
                    port.DiscardInBuffer(); // очистка входного порта от мусора
                    port.BaudRate = 9600;
                    port.Parity = Parity.Odd;
                    var firstkada = "svc cfg2".ToCharArray();
                    age = 0x00;
                    port.Write(firstkada, 0, firstkada.Length);
                    count[0] = Create_CRC(firstkada);
                    count[1] = 0x0d;
                    port.Write(count, 0, 2);
                    System.Threading.Thread.Sleep(10);
                    // num is set back to ten bytes before reuse, since a completed read shrinks
                    // it.
                    Array.Resize(ref num, 10);
                    for (age = 0x00; age < 10; age++)
                    {
                        num[age] = (byte)port.ReadByte();
                        if (num[age] == 0x0D)
                        {
                            chksum = num[age - 1];
                            Array.Resize(ref num, age - 1);
                            break;
                        }
                    }
                    if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при определении протокола!"); return; }

                    // Code 1 is the second protocol item.
                    if ((num[5] >> 5) == 1)
                    {
                        ProtocolBox.SelectedItem = "ЭЛСИСТАР/ИНФОРМТЕХТРАНС";
                        MessageBox.Show("Протокол связи определен как ЭЛСИСТАР/ИНФОРМТЕХТРАНС");
                        ProtocolBox_SelectionChangeCommitted(sender, e);
                        return;
                    }
                }
                catch (TimeoutException)
                {
                    sendOffered = true;
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("Ошибка порта!");
                    return;
                }


            }

            // This probe runs whether the second probe was skipped, timed out or answered with
            // another code. It repeats 9600 odd and accepts code 7, the fourth item.
            try
            {
                port.DiscardInBuffer(); // очистка входного порта от мусора
                port.BaudRate = 9600;
                port.Parity = Parity.Odd;
                var firstkada = "svc cfg2".ToCharArray();
                age = 0x00;
                port.Write(firstkada, 0, firstkada.Length);
                count[0] = Create_CRC(firstkada);
                count[1] = 0x0d;
                port.Write(count, 0, 2);
                System.Threading.Thread.Sleep(10);
                Array.Resize(ref num, 10);
                for (age = 0x00; age < 10; age++)
                {
                    num[age] = (byte)port.ReadByte();
                    if (num[age] == 0x0D)
                    {
                        chksum = num[age - 1];
                        Array.Resize(ref num, age - 1);
                        break;
                    }
                }
                if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при определении протокола!"); return; }

                if ((num[5] >> 5) == 7)
                {
                    ProtocolBox.SelectedItem = "НЕТ";
                    MessageBox.Show("Конфигурация без протокола связи!");
                    ProtocolBox_SelectionChangeCommitted(sender, e);
                    return;
                }
            }
            catch (TimeoutException)
            {
                sendOffered = true;
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Ошибка порта!");
                return;
            }
            // если связи с устройством нет, определяем протокол КБМ
            try
            {
                port.DiscardInBuffer(); // очистка входного порта от мусора
                // At 19200 baud without parity, code 2 selects the third item. A valid reply with
                // any other code ends the search without a message.
                port.BaudRate = 19200;
                port.Parity = Parity.None;
                var firstkada = "svc cfg2".ToCharArray();
                age = 0x00;
                port.Write(firstkada, 0, firstkada.Length);
                count[0] = Create_CRC(firstkada);
                count[1] = 0x0d;
                port.Write(count, 0, 2);
                System.Threading.Thread.Sleep(10);
                Array.Resize(ref num, 10);
                for (age = 0x00; age < 10; age++)
                {
                    num[age] = (byte)port.ReadByte();
                    if (num[age] == 0x0D)
                    {
                        chksum = num[age - 1];
                        Array.Resize(ref num, age - 1);
                        break;
                    }
                }
                if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при определении протокола!"); return; }

                if ((num[5] >> 5) == 2)
                {
                    ProtocolBox.SelectedItem = "КБМ";
                    MessageBox.Show("Протокол связи определен как КБМ");
                    ProtocolBox_SelectionChangeCommitted(sender, e);      
                }
                
            }
            catch (TimeoutException) { MessageBox.Show("Протокол не определен!"); }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Ошибка порта!");
            }


        }


        /// <summary>
        /// Sends a red countdown as a text frame. The fields are the command letter, the group
        /// address (65535 when RipasWideGroup is checked), the number in the group (0 when
        /// RipasWideNomer is checked) and the seconds, each followed by a space. Then come the byte
        /// 0x24, the RIPAScrc value as two uppercase hex digits, and 0x0D. Example with both boxes
        /// checked and 190 s: "#w 65535 0 190 ", 0x24, the two digits, 0x0D.
        /// </summary>
        private void RipasStartRed_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            // The (object) casts give both branches of each conditional one type, so a string and
            // a decimal can be mixed. The decimal prints as a whole number because the controls
            // use no decimal places.
            kada = ("#w " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " " + RipasRedSec.Value.ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            // The checksum goes out as text: a value of 0x7D is written as the characters '7' and
            // 'D'.
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
            
        }

        /// <summary>
        /// Same frame as RipasStartRed_Click, with the green seconds followed by RipasGreenMig as
        /// one more field.
        /// </summary>
        private void RipasStartGreen_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#g " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " " + RipasGreenSec.Value.ToString() + " " + RipasGreenMig.Value.ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);

        }

        /// <summary>
        /// Frame with only the address fields and no value; no reply is read.
        /// </summary>
        private void RipasOffTablo_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#x " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        /// <summary>
        /// Shared by the four test-mode buttons and the slash key in tabControl1_KeyDown. It sends
        /// "svc test1" with its check byte and 0x0D and reads no reply.
        /// </summary>
        private void Test_mode(object sender, EventArgs e)
        {
            var offered = new byte[2];
            var kada = "svc test1".ToCharArray();
            port.Write(kada, 0, kada.Length);
            offered[0] = Create_CRC(kada);
            offered[1] = 0x0d;
            port.Write(offered, 0, 2);
        }

        /// <summary>
        /// With a broadcast address the typed group is not used in any frame, so its field is
        /// disabled while the box is checked; the designer starts both boxes checked.
        /// </summary>
        private void RipasWideGroup_CheckedChanged(object sender, EventArgs e)
        {
            if(RipasWideGroup.Checked) RipasCurrentGroup.Enabled = false;
            else RipasCurrentGroup.Enabled = true;
        }

        private void RipasWideNomer_CheckedChanged(object sender, EventArgs e)
        {
            if (RipasWideNomer.Checked) RipasCurrentNomer.Enabled = false;
            else RipasCurrentNomer.Enabled = true;
        }

        /// <summary>
        /// RipasRU_Click, RipasAU_Click and RipasOU_Click send the address-only frame with the
        /// letters h, v and d.
        /// </summary>
        private void RipasRU_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#h " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        private void RipasAU_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#v " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        private void RipasOU_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#d " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        /// <summary>
        /// Address-only frame with the letter a; RipasSetNewGroup_Click sends the same letter with
        /// the new group appended twice.
        /// </summary>
        private void ShowRipasCurrentGroup_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#a " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        /// <summary>
        /// Letter A; RipasSetNewNomer_Click uses the same letter with the new number appended
        /// twice.
        /// </summary>
        private void ShowRipasCurrentNomer_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#A " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        /// <summary>
        /// Appends two fields, each the RipasNewGroup value (0 to 65534), after the current address
        /// fields. Example with both broadcast boxes checked and new group 12: "#a 65535 0 12 12 ".
        /// </summary>
        private void RipasSetNewGroup_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#a " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " " + RipasNewGroup.Value.ToString() + " " + RipasNewGroup.Value.ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        /// <summary>
        /// As above, with RipasNewNomer (1 to 8) in both extra fields.
        /// </summary>
        private void RipasSetNewNomer_Click(object sender, EventArgs e)
        {
            char[] kada = Array.Empty<char>();
            var hash = new byte[3];
            kada = ("#A " + (RipasWideGroup.Checked ? "65535" : (object)RipasCurrentGroup.Value).ToString() + " " + (RipasWideNomer.Checked ? "0" : (object)RipasCurrentNomer.Value).ToString() + " " + RipasNewNomer.Value.ToString() + " " + RipasNewNomer.Value.ToString() + " ").ToCharArray();
            hash[0] = RIPAScrc(kada);
            hash[1] = 0x24;
            hash[2] = 0x0d;
            port.Write(kada, 0, kada.Length);
            port.Write(hash, 1, 1);
            port.Write(hash[0].ToString("X2") );
            port.Write(hash, 2, 1);
        }

        /// <summary>
        /// Builds a 29-byte binary frame: header bytes 0 to 6, slots 7 to 23 preset to 0xFF, bytes
        /// 24 to 27 zero, and in byte 28 the ELSI_crc sum of bytes 0 to 27. Only one slot carries
        /// the seconds. Directions 1 to 8 use header byte 0xA0 and directions 9 to 16 use 0xA8.
        /// </summary>
        private void ElsistarStartRed_Click(object sender, EventArgs e)
        {
            var offered = new byte[100];
            offered[0] = 0x00;
            offered[1] = 0x0E;
            offered[3] = 0x1D;
            offered[2] = 0x0A;
            offered[4] = (byte)(((int)ElsistarNomerNapr.Value <= 8) ? 0xA0 : 0xA8);
            offered[5] = 0x06;
            offered[6] = 0x03;
            offered[7] = 0xFF;
            offered[8] = 0xFF;
            offered[9] = 0xFF;
            offered[10] = 0xFF;
            offered[11] = 0xFF;
            offered[12] = 0xFF;
            offered[13] = 0xFF;
            offered[14] = 0xFF;
            offered[15] = 0xFF;
            offered[16] = 0xFF;
            offered[17] = 0xFF;
            offered[18] = 0xFF;
            offered[19] = 0xFF;
            offered[20] = 0xFF;
            offered[21] = 0xFF;
            offered[22] = 0xFF;
            offered[23] = 0xFF;
            offered[24] = 0x00;
            offered[25] = 0x00;
            offered[26] = 0x00;
            offered[27] = 0x00;
            // The red slot lies in 8 to 15 for either half: direction n <= 8 goes to n + 7, n > 8
            // to n - 1. Example: direction 3 writes byte 10 with header 0xA0; direction 12 writes
            // byte 11 with header 0xA8.
            offered[((int)ElsistarNomerNapr.Value > 8) ? (int)ElsistarNomerNapr.Value - 1 : (int)ElsistarNomerNapr.Value + 7] = (byte)ElsistarRedSec.Value;
            offered[28] = ELSI_crc(offered, 28);
            // Only the first 29 of the 100 allocated bytes are sent.
            port.Write(offered, 0, 29);
        }

        private void ElsistarStartGreen_Click(object sender, EventArgs e)
        {
            var offered = new byte[100];
            offered[0] = 0x00;
            offered[1] = 0x0E;
            offered[3] = 0x1D;
            offered[2] = 0x0A;
            offered[4] = (byte)(((int)ElsistarNomerNapr.Value <= 8) ? 0xA0 : 0xA8);
            offered[5] = 0x06;
            offered[6] = 0x03;
            offered[7] = 0xFF;
            offered[8] = 0xFF;
            offered[9] = 0xFF;
            offered[10] = 0xFF;
            offered[11] = 0xFF;
            offered[12] = 0xFF;
            offered[13] = 0xFF;
            offered[14] = 0xFF;
            offered[15] = 0xFF;
            offered[16] = 0xFF;
            offered[17] = 0xFF;
            offered[18] = 0xFF;
            offered[19] = 0xFF;
            offered[20] = 0xFF;
            offered[21] = 0xFF;
            offered[22] = 0xFF;
            offered[23] = 0xFF;
            offered[24] = 0x00;
            offered[25] = 0x00;
            offered[26] = 0x00;
            offered[27] = 0x00;
            // Green uses slots 16 to 23: n <= 8 goes to n + 15, n > 8 to n + 7. For example,
            // direction 3 writes byte 18 and direction 12 writes byte 19. Slot 7 stays 0xFF for
            // every direction.
            offered[((int)ElsistarNomerNapr.Value > 8) ? (int)ElsistarNomerNapr.Value + 7 : (int)ElsistarNomerNapr.Value + 15] = (byte)ElsistarGreenSec.Value;
            offered[28] = ELSI_crc(offered, 28);
            port.Write(offered, 0, 29);
        }

        /// <summary>
        /// Text service command with the direction number, such as "svc eladr 5", then the check
        /// byte and 0x0D; no reply is read.
        /// </summary>
        private void ElsistarSetNomerNapr_Click(object sender, EventArgs e)
        {
            var hash = new byte[3];
            var kada = new char[50];
            kada = ("svc eladr " + ElsistarNomerNapr.Value.ToString()).ToCharArray();
            port.Write(kada, 0, kada.Length);
            hash[0] = Create_CRC(kada);
            hash[1] = 0x0d;
            port.Write(hash, 0, 2);
        }

        /// <summary>
        /// Builds the five-byte frame: 0x6E, an address, the two KBM_frame bytes, then KBM_CRC.
        /// This one always goes to address 0xFF, whatever KBMWideAdress says, with command 12 and
        /// the new address (1 to 254) as the value. Example: address 5 gives 0x40 | 12 = 0x4C and 5
        /// &gt;&gt; 2 = 0x01.
        /// </summary>
        private void KBMSetAdress_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            array[1] = 0xff;
            var temp  = KBM_frame(12, (int)KBMAdress.Value);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// Same frame sent to the chosen address, or to 0xFF when KBMWideAdress is checked. It
        /// carries command 2 and the red seconds (0 to 199, which fits the ten value bits).
        /// </summary>
        private void KBMStartRed_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(2, (int)KBMRedSec.Value);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// Command 1 with the green seconds.
        /// </summary>
        private void KBMStartGreen_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(1, (int)KBMGreenSec.Value);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// Command 0 with value 0.
        /// </summary>
        private void KBMOffTablo_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(0, 0);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// The same command with a trailing space and no number; the check byte covers that space
        /// too.
        /// </summary>
        private void ElsistarShowNomerNapr_Click(object sender, EventArgs e)
        {
            var hash = new byte[3];
            var kada = new char[50];
            kada = ("svc eladr ").ToCharArray();
            port.Write(kada, 0, kada.Length);
            hash[0] = Create_CRC(kada);
            hash[1] = 0x0d;
            port.Write(hash, 0, 2);
        }

        /// <summary>
        /// Reads the device configuration as one byte per "svc cfgN" query: cfg1 and cfg2 always,
        /// cfg3 and cfg4 only when the version read first starts with '2'. Each reply is read to
        /// 0x0D and checked as in GetProtocolbutton_Click, and the value is its sixth byte.
        /// Controls change, and writing is enabled, only after every query succeeded.
        /// </summary>
        private void ReadConfig_Click(object sender, EventArgs e)
        {
            byte chksum = 0;
            uint first_byte = 0;
            uint byte2 = 0;
            uint byte3 = 0;
            uint byte4 = 0;
            int age = 0;
            char[] soft_version = new char[8];
            // This also clears stale input and refreshes labelVERSION; without a version nothing
            // is read.
            GetVersionButton_Click(this, null);
            if (!get_ver_ok) { MessageBox.Show("Ошибка при чтении конфигурации!");return; }
            soft_version = labelVERSION.Text.ToCharArray();

            try
            {
                port.DiscardInBuffer(); // очистка входного порта от мусора
                var bytesToSend = new byte[10];
                var num = new byte[10];
                var konfa1 = "svc cfg1".ToCharArray();
                port.Write(konfa1, 0, konfa1.Length);
                bytesToSend[0] = Create_CRC(konfa1);
                bytesToSend[1] = 0x0d;
                port.Write(bytesToSend, 0, 2);
                System.Threading.Thread.Sleep(10);
                for (age = 0; age < 10; age++)
                {
                    num[age] = (byte)port.ReadByte();
                    if (num[age] == 0x0D)         //ищем признак конца строки
                    {
                        chksum = num[age - 1];
                        Array.Resize(ref num, age - 1);
                        break;
                    }
                }
                if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при чтении конфигурации!"); return; }
                first_byte = num[5];
                System.Threading.Thread.Sleep(10);
                var konfa2 = "svc cfg2".ToCharArray();
                age = 0x00;
                port.Write(konfa2, 0, konfa2.Length);
                bytesToSend[0] = Create_CRC(konfa2);
                bytesToSend[1] = 0x0d;
                port.Write(bytesToSend, 0, 2);
                System.Threading.Thread.Sleep(10);
                Array.Resize(ref num, 10);
                for (age = 0; age < 10; age++)
                {
                    num[age] = (byte)port.ReadByte();
                    if (num[age] == 0x0D)         //ищем признак конца строки
                    {
                        chksum = num[age - 1];
                        Array.Resize(ref num, age - 1);
                        break;
                    }
                }
                if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при чтении конфигурации!");  return; }
                byte2 = num[5];
                System.Threading.Thread.Sleep(10);

                // Only version 2 devices are asked for cfg3 and cfg4. For others byte3 and byte4
                // stay 0, and the brightness and volume controls keep their values.
                if (soft_version[0] == '2')
                {
                    var konfa3 = "svc cfg3".ToCharArray();
                    port.Write(konfa3, 0, konfa3.Length);
                    bytesToSend[0] = Create_CRC(konfa3);
                    bytesToSend[1] = 0x0d;
                    port.Write(bytesToSend, 0, 2);
                    System.Threading.Thread.Sleep(10);
                    Array.Resize(ref num, 10);
                    for (age = 0; age < 10; age++)
                    {
                        num[age] = (byte)port.ReadByte();
                        if (num[age] == 0x0D)         //ищем признак конца строки
                        {
                            chksum = num[age - 1];
                            Array.Resize(ref num, age - 1);
                            break;
                        }
                    }
                    if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при чтении конфигурации!"); return; }
                    byte3 = num[5];
                    System.Threading.Thread.Sleep(10);
                    var konfa4 = "svc cfg4".ToCharArray();
                    port.Write(konfa4, 0, konfa4.Length);
                    bytesToSend[0] = Create_CRC(konfa4);
                    bytesToSend[1] = 0x0d;
                    port.Write(bytesToSend, 0, 2);
                    System.Threading.Thread.Sleep(10);
                    Array.Resize(ref num, 10);
                    for (age = 0; age < 10; age++)
                    {
                        num[age] = (byte)port.ReadByte();
                        if (num[age] == 0x0D)         //ищем признак конца строки
                        {
                            chksum = num[age - 1];
                            Array.Resize(ref num, age - 1);
                            break;
                        }
                    }
                    if (chksum != ((0 - Crc(num)) & 0xFF)) { MessageBox.Show("Ошибка при чтении конфигурации!"); return; }
                    byte4 = num[5];           
                    System.Threading.Thread.Sleep(10);
                }
            }

            catch (TimeoutException)
            {
                MessageBox.Show("Ошибка при чтении конфигурации!");
                return;
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Ошибка порта!");
                return;
            }


            MessageBox.Show("Конфигурация прочитана.");
            WriteConfig.Enabled = true;
            
            // Bits 0 to 7 of the first byte map, in order, to RedOtschetOn, GreenOtschetOn,
            // AnimationOn, ProcherkiOn, ZvukOn, NolOn, ObuchenieOn and Too3RazrOn, the same order
            // WriteConfig_Click packs them in.
            if ((first_byte & 1) != 0) RedOtschetOn.Checked = true; else RedOtschetOn.Checked = false;
            if ((first_byte & 2) != 0) GreenOtschetOn.Checked = true; else GreenOtschetOn.Checked = false;
            if ((first_byte & 4) != 0) AnimationOn.Checked = true; else AnimationOn.Checked = false;
            if ((first_byte & 8) != 0) ProcherkiOn.Checked = true; else ProcherkiOn.Checked = false;
            if ((first_byte & 16) != 0) ZvukOn.Checked = true; else ZvukOn.Checked = false;
            if ((first_byte & 32) != 0) NolOn.Checked = true; else NolOn.Checked = false;
            if ((first_byte & 64) != 0) ObuchenieOn.Checked = true; else ObuchenieOn.Checked = false;
            if ((first_byte & 128) != 0) Too3RazrOn.Checked = true; else Too3RazrOn.Checked = false;

            // Bits 0-2 give the behaviour index, with 5 to 7 shown as 4. Bits 5-7, read on the
            // next line, give the protocol, with codes 3 to 7 shown as the fourth item. Example:
            // 0x46 gives index 4 (6 clamped) and protocol index 2.
            if ((byte2 & 7) < 5) PovedenieTablo.SelectedIndex = (int)byte2 & 7; else PovedenieTablo.SelectedIndex = 4;
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // presets in ProtocolSetect_SelectionChangeCommitted do not overwrite the behaviour
            // and ProcherkiOn values just read.
            if ((byte2 >> 5) < 3) ProtocolSetect.SelectedIndex = (int)(byte2 >> 5); else ProtocolSetect.SelectedIndex = 3;

            if (soft_version[0] == '2')
            {
                // Each nibble is 0..15 and is clamped to 10. The three brightness controls have a
                // minimum of 1, so a brightness of 0 is shown as 1, while the volume control accepts 0.
                if ((byte3 & 0x0f) > 10) YarkostRed.Value = 10; else YarkostRed.Value = Math.Max(1, byte3 & 0x0f);
                if (((byte3 >> 4) & 0x0f) > 10) YarkostGreen.Value = 10; else YarkostGreen.Value = Math.Max(1, (byte3 >> 4) & 0x0f);
                if ((byte4 & 0x0f) > 10) UrovenZvuka.Value = 10; else UrovenZvuka.Value = byte4 & 0x0f;
                if (((byte4 >> 4) & 0x0f) > 10) YarkostYellow.Value = 10; else YarkostYellow.Value = Math.Max(1, (byte4 >> 4) & 0x0f);
            }

        }

        private void panel8_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Command 13 with a brightness of 1 to 10.
        /// </summary>
        private void KBM_brightness_SET_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(13, (int)KBM_brightness.Value);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// Command 14 with a volume of 0 to 10.
        /// </summary>
        private void KBM_volume_SET_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(14, (int)KBM_volume.Value);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// This handler and the next three send commands 9, 8, 11 and 10, each with value 0.
        /// </summary>
        private void KBM_RR_Red_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(9, 0);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        private void KBM_RR_Green_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(8, 0);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        private void KBM_AU_Red_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(11, 0);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        private void KBM_AU_Green_Click(object sender, EventArgs e)
        {
            var array = new byte[5];
            array[0] = 0x6e;
            if (KBMWideAdress.Checked) array[1] = 0xff; else array[1] = (byte)KBMAdress.Value;
            var temp = KBM_frame(10, 0);
            array[2] = temp[0];
            array[3] = temp[1];
            array[4] = KBM_CRC(array);
            port.Write(array, 0, 5);
        }

        /// <summary>
        /// Runs only on a user choice and presets the overflow behaviour and ProcherkiOn for the
        /// chosen protocol. The first item picks behaviour index 3 and the second and third index
        /// 2, all with ProcherkiOn cleared; the fourth picks index 2 with ProcherkiOn set. The user
        /// can still change both before writing.
        /// </summary>
        private void ProtocolSetect_SelectionChangeCommitted(object sender, EventArgs e)
        {

            if (ProtocolSetect.SelectedItem.Equals("РИПАС"))
            {

                PovedenieTablo.SelectedItem = PovedenieTablo.Items[3];
                ProcherkiOn.Checked = false;
            }

            if (ProtocolSetect.SelectedItem.Equals("ЭЛСИСТАР/ИНФОРМТЕХТРАНС") || ProtocolSetect.SelectedItem.Equals("КБМ"))
            {
                PovedenieTablo.SelectedItem = PovedenieTablo.Items[2];
                ProcherkiOn.Checked = false;
            }

            if (ProtocolSetect.SelectedItem.Equals("НЕТ"))
            {
                PovedenieTablo.SelectedItem = PovedenieTablo.Items[2];
                ProcherkiOn.Checked = true;

            }
        }

        /// <summary>
        /// Keyboard shortcuts on the three test pages, active while the tab control has focus.
        /// KeyValue 188, 190 and 191 are the Keys.Oemcomma, Keys.OemPeriod and Keys.OemQuestion
        /// codes. They start red, start green and enable test mode for the protocol of the page
        /// shown. Handled marks the key as used.
        /// </summary>
        private void tabControl1_KeyDown(object sender, KeyEventArgs e)
        {
            if (tabControl1.SelectedTab == RipasTestPage)
            {
                if (e.KeyValue == 188)
                {
                    RipasStartRed_Click(sender, e);
                    e.Handled = true;
                }
                else if (e.KeyValue == 190)
                {
                    RipasStartGreen_Click(sender, e);
                    e.Handled = true;
                }
                if (e.KeyValue == 191)
                {
                    Test_mode(sender, e);
                    e.Handled = true;
                }
            }
            if (tabControl1.SelectedTab == ElsistarTestPage)
            {
                if (e.KeyValue == 188) 
                {
                    ElsistarStartRed_Click(sender, e);
                    e.Handled = true; 
                }
                else if(e.KeyValue == 190) 
                {
                    ElsistarStartGreen_Click(sender, e);
                    e.Handled = true;
                }
                if (e.KeyValue == 191)
                {
                    Test_mode(sender, e);
                    e.Handled = true;
                }
             }
            if (tabControl1.SelectedTab == KbmTestPage)
            {
                if (e.KeyValue == 188)
                {
                    KBMStartRed_Click(sender, e);
                    e.Handled = true;
                }
                else if (e.KeyValue == 190)
                {
                    KBMStartGreen_Click(sender, e);
                    e.Handled = true;
                }
                if (e.KeyValue == 191)
                {
                    Test_mode(sender, e);
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Reads the version text with "svc ver" and shows it in labelVERSION, which other handlers
        /// read back as characters. get_ver_ok reports the result to ReadConfig_Click,
        /// WriteConfig_Click and openFileDialog1_FileOk, which call this with a null EventArgs.
        /// </summary>
        private void GetVersionButton_Click(object sender, EventArgs e)
        {
            byte chksum = 0;
            int age = 0;
            get_ver_ok = false;
            String str;



            try
            {
                port.DiscardInBuffer(); // очистка входного порта от мусора
                var bytesToSend = new byte[10];
                var num = new byte[10];
                var konfa2 = "svc ver".ToCharArray();
                port.Write(konfa2, 0, konfa2.Length);
                bytesToSend[0] = Create_CRC(konfa2);
                bytesToSend[1] = 0x0d;
                port.Write(bytesToSend, 0, 2);
                System.Threading.Thread.Sleep(10);
                // As in the other queries, at most ten bytes are read. If no 0x0D comes, the loop
                // ends with age 10, chksum keeps 0 and all ten bytes are summed.
                for (age = 0; age < 10; age++)
                {
                    num[age] = (byte)port.ReadByte();
                    if (num[age] == 0x0D)         //ищем признак конца строки
                    {
                        chksum = num[age - 1];
                        Array.Resize(ref num, age - 1);
                        break;
                    }
                }
                if (chksum != ((0 - Crc(num)) & 0xFF)) {  MessageBox.Show("Ошибка при чтении версии ПО!"); get_ver_ok = false; return; }
                // After the resize, num holds the payload only; its last byte is replaced by NUL,
                // so the string keeps the same length. Example: an eight-byte payload becomes
                // seven text characters and a NUL, so indices 0 to 6 carry the text tested in
                // openFileDialog1_FileOk.
                num[age-2] = 0x00;
                str = Encoding.ASCII.GetString(num);
                System.Threading.Thread.Sleep(10);
            }

            catch (TimeoutException)
            {
                MessageBox.Show("Ошибка при чтении версии ПО!"); get_ver_ok = false; 
                return;
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Ошибка порта!");
                get_ver_ok = false;
                return;
            }
            // The label changes only on success, so after a failure it keeps the previous version
            // text.
            labelVERSION.Text = str; get_ver_ok = true;

        }

        /// <summary>
        /// Unchecking clears the chosen file and disables the update button, so a file must be
        /// chosen again with the version checks in force.
        /// </summary>
        private void RecoverycheckBox1_CheckedChanged(object sender, EventArgs e)
        { 
            if (RecoverycheckBox1.Checked) MessageBox.Show("Внимание! Включен режим восстановления ПО устройства.\nЭтот режим используется в случае сбоя при обновлении ПО.\nУбедитесь, что файл ПО соответствует изделию,\nтак как в этом режиме автоматическая проверка соответствия версий отключена.");
            else { label18.Text = "Не выбран."; StartUpdate.Enabled = false; }
        }

        private void ProtocolSetect_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Packs the controls into the four bytes ReadConfig_Click decodes and writes each one as
        /// decimal text, such as "svc cfg2 34", followed by the check byte and 0x0D. Each command
        /// waits for three reply characters, which are not checked. cfg3 and cfg4 go first, and
        /// only for version 2 devices; cfg2, which holds the protocol, goes last.
        /// </summary>
        private void WriteConfig_Click(object sender, EventArgs e)
        {
            uint first_byte = 0;
            uint byte2 = 0;
            uint byte3 = 0;
            uint byte4 = 0;
            char[] soft_version = new char[8];
            GetVersionButton_Click(this, null);
            if (!get_ver_ok) { MessageBox.Show("Ошибка при записи конфигурации!"); return; }
            soft_version = labelVERSION.Text.ToCharArray();

            if (RedOtschetOn.Checked) first_byte |= 1;
            if (GreenOtschetOn.Checked) first_byte |= 2;
            if (AnimationOn.Checked) first_byte |= 4;
            if (ProcherkiOn.Checked) first_byte |= 8;
            if (ZvukOn.Checked) first_byte |= 16;
            if (NolOn.Checked) first_byte |= 32;
            if (ObuchenieOn.Checked) first_byte |= 64;
            if (Too3RazrOn.Checked) first_byte |= 128;
            // Bits 0-2 take the behaviour index, 0 to 4. With no selection SelectedIndex is -1,
            // and the cast gives 0xFF, which sets all eight bits.
            byte2 |= (byte)PovedenieTablo.SelectedIndex;
            // Bits 5-7 hold the protocol code: 0, 1 (32), 2 (64) or 7 (224). Example: behaviour
            // index 2 with the second item gives 2 | 32 = 34.
            if (ProtocolSetect.SelectedItem.Equals("РИПАС"))
            {
                byte2 |= 0;
            }
            if (ProtocolSetect.SelectedItem.Equals("ЭЛСИСТАР/ИНФОРМТЕХТРАНС"))
            {
                byte2 |= 32;
            }
            if (ProtocolSetect.SelectedItem.Equals("КБМ"))
            {
                byte2 |= 64;
            }
            if (ProtocolSetect.SelectedItem.Equals("НЕТ"))
            {
                byte2 |= 224;
            }
            // Red brightness goes in the low nibble and green in the high one; for example, red 10
            // and green 7 give 10 | 112 = 122. byte4 packs volume low and yellow brightness high
            // the same way, and values up to 10 fit a nibble.
            byte3 = Convert.ToUInt32(YarkostRed.Value);
            byte3 |= Convert.ToUInt32(YarkostGreen.Value) << 4;
            byte4 = Convert.ToUInt32(UrovenZvuka.Value);
            byte4 |= Convert.ToUInt32(YarkostYellow.Value) << 4;


            var num = new byte[3];  //сумма контрольного байта протокола
            try
            {
                var firstkada = new char[50];
                if (soft_version[0] == '2')
                {
                    firstkada = ("svc cfg3 " + byte3.ToString()).ToCharArray();
                    port.Write(firstkada, 0, firstkada.Length);
                    num[0] = Create_CRC(firstkada);
                    num[1] = 0x0d;
                    port.Write(num, 0, 2);
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();

                    firstkada = ("svc cfg4 " + byte4.ToString()).ToCharArray();
                    port.Write(firstkada, 0, firstkada.Length);
                    num[0] = Create_CRC(firstkada);
                    num[1] = 0x0d;
                    port.Write(num, 0, 2);
                    port.ReadChar();
                    port.ReadChar();
                    port.ReadChar();
                }
                firstkada = ("svc cfg1 " + first_byte.ToString()).ToCharArray();
                port.Write(firstkada, 0, firstkada.Length);
                num[0] = Create_CRC(firstkada);
                num[1] = 0x0d;
                port.Write(num, 0, 2);
                port.ReadChar();
                port.ReadChar();
                port.ReadChar();

                firstkada = ("svc cfg2 " + byte2.ToString()).ToCharArray();
                port.Write(firstkada, 0, firstkada.Length);
                num[0] = Create_CRC(firstkada);
                num[1] = 0x0d;
                port.Write(num, 0, 2);
                port.ReadChar();
                port.ReadChar();
                port.ReadChar();
            }

            catch (TimeoutException)
            {
                MessageBox.Show("Ошибка при записи конфигурации!");
                return;
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Ошибка порта!");
                return;
            }
            MessageBox.Show("Конфигурация записана.");
            // When the written protocol differs from the one used for the link, detection runs
            // again. It probes the device and, on a match, changes the pages and line settings.
            if (!ProtocolSetect.SelectedItem.Equals(ProtocolBox.SelectedItem)) GetProtocolbutton_Click(sender, e);

        }
    }
}
