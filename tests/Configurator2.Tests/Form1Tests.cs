using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Configurator2.Tests
{
    /// <summary>
    /// Each job of Form1 against the board stand-in on /dev/ttyUSB0. Needs a display and
    /// stubs/serial-preload in LD_PRELOAD.
    /// </summary>
    public class Form1Tests
    {
        /// <summary>
        /// The port the form is expected to find first and open when it starts.
        /// </summary>
        const string Port = "/dev/ttyUSB0";

        [Fact]
        public void Start_OpensTheFirstListedPortAndEnablesTheProtocolPanel()
        {
            using var board = new Board(Port);
            using var ui = new Ui();
            var ports = ui.Get<ComboBox>("CommunicationBox").Items.Cast<string>().ToList();
            Assert.Contains(Port, ports);
            Assert.Equal(ports[0], ui.Port.PortName);
            Assert.True(ui.Port.IsOpen);
            Assert.True(ui.Get<Panel>("Protocolpanel").Enabled);
            // Before a protocol is chosen, only the communication page is shown.
            Assert.Equal(new[] { "communicationPage" }, ui.Pages);
        }

        [Fact]
        public void ChoosePort_ClosesTheOldPortAndTalksToTheBoardOnTheNewOne()
        {
            // The two boards report different versions so the version read after switching shows
            // which port the form talked to.
            using var first = new Board(Port, "--version 1.2.05P");
            using var second = new Board("/dev/ttyUSB1", "--version 2.1.05M");
            using var ui = new Ui(first);
            ui.Commit("ProtocolBox", "РИПАС");
            // Switching the port drops the protocol pages again, so a protocol has to be committed
            // a second time before the update page can be used.
            ui.Choose(second.Port);
            Assert.Equal(second.Port, ui.Port.PortName);
            Assert.True(ui.Port.IsOpen);
            Assert.Equal(new[] { "communicationPage" }, ui.Pages);
            ui.Commit("ProtocolBox", "РИПАС");
            Assert.Empty(ui.Click("UpdatePage", "GetVersionButton"));
            second.Expect("svc ver: answered 2.1.05M");
            // The trailing NUL is part of the expected label text.
            Assert.Equal("2.1.05M\0", ui.Get<Label>("labelVERSION").Text);
        }

        /// <summary>
        /// The board's cfg2 byte fixes its protocol: 2 (0x02), 34 (0x22), 66 (0x42) and 226 (0xE2).
        /// The logged attempts show the order of tries: 115200 none, then 9600 odd twice, then the
        /// one that answers; in the third row the board answers at 9600 odd for two tries. A board
        /// in boot mode logs nothing, and no protocol is selected.
        /// </summary>
        [Theory]
        [InlineData("--cfg2 2", "РИПАС", "Протокол связи определен как РИПАС", "svc cfg2: answered 0x02")]
        [InlineData("--cfg2 34", "ЭЛСИСТАР/ИНФОРМТЕХТРАНС", "Протокол связи определен как ЭЛСИСТАР/ИНФОРМТЕХТРАНС",
            "not understood at 115200 none: svc cfg2", "svc cfg2: answered 0x22")]
        [InlineData("--cfg2 226", "НЕТ", "Конфигурация без протокола связи!",
            "not understood at 115200 none: svc cfg2", "svc cfg2: answered 0xE2", "svc cfg2: answered 0xE2")]
        [InlineData("--cfg2 66", "КБМ", "Протокол связи определен как КБМ", "not understood at 115200 none: svc cfg2",
            "not understood at 9600 odd: svc cfg2", "not understood at 9600 odd: svc cfg2", "svc cfg2: answered 0x42")]
        [InlineData("--boot", null, "Протокол не определен!")]
        public void DetectProtocol_TriesEachProtocolsLineSettingsInTurn(string options, string protocol, string box, params string[] lines)
        {
            using var board = new Board(Port, options);
            using var ui = new Ui(board);
            Assert.Equal(new[] { box }, ui.Click("communicationPage", "GetProtocolbutton", 1));
            board.Expect(lines);
            Assert.Equal(protocol, ui.Get<ComboBox>("ProtocolBox").SelectedItem);
        }

        /// <summary>
        /// Each row pairs a protocol with its cfg2 value, the speed and parity the port must end up
        /// with, and its test page; the last protocol has no test page.
        /// </summary>
        [Theory]
        [InlineData("РИПАС", 2, 115200, Parity.None, "RipasTestPage")]
        [InlineData("ЭЛСИСТАР/ИНФОРМТЕХТРАНС", 34, 9600, Parity.Odd, "ElsistarTestPage")]
        [InlineData("КБМ", 66, 19200, Parity.None, "KbmTestPage")]
        [InlineData("НЕТ", 226, 9600, Parity.Odd, null)]
        public void ChooseProtocol_ShowsItsPagesAndTalksAtItsLineSettings(string protocol, int cfg2, int speed, Parity parity, string testPage)
        {
            using var board = new Board(Port, "--cfg2 " + cfg2);
            using var ui = new Ui(board);
            // Another protocol is committed first so the second commit is always a change.
            ui.Commit("ProtocolBox", protocol == "КБМ" ? "РИПАС" : "КБМ");
            ui.Commit("ProtocolBox", protocol);
            Assert.Equal(new[] { "communicationPage", "ConfigPage", testPage, "UpdatePage" }.Where(p => p != null), ui.Pages);
            Assert.Equal((speed, parity), (ui.Port.BaudRate, ui.Port.Parity));
            Assert.Empty(ui.Click("UpdatePage", "GetVersionButton"));
            board.Expect("svc ver: answered 2.1.05M");
        }

        /// <summary>
        /// With version 2.1.05M, cfg3 carries red in its low nibble and green in its high one: 55
        /// (0x37) reads as red 7, green 3, and 48 (0x30) as red 1, green 3. cfg4 carries volume low
        /// and yellow high: 92 (0x5C) reads as volume 10, yellow 5. With 1.2.05P, cfg3 and cfg4 are
        /// not requested and all four levels show 10.
        /// </summary>
        [Theory]
        [InlineData("2.1.05M", 55, 92, 7, 3, 10, 5, "svc cfg3: answered 0x37", "svc cfg4: answered 0x5C")]
        [InlineData("2.1.05M", 48, 5, 1, 3, 5, 1, "svc cfg3: answered 0x30", "svc cfg4: answered 0x05")]
        [InlineData("1.2.05P", 55, 92, 10, 10, 10, 10)]
        public void ReadConfig_FillsTheBoxesListsAndLevels(string version, int cfg3, int cfg4, int red, int green, int volume, int yellow, params string[] lines)
        {
            using var board = new Board(Port, $"--version {version} --cfg1 165 --cfg2 67 --cfg3 {cfg3} --cfg4 {cfg4}");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "КБМ");
            Assert.Equal(new[] { "Конфигурация прочитана." }, ui.Click("ConfigPage", "ReadConfig", 1));
            // The version, cfg1 and cfg2 are always read first; the row's own lines for cfg3 and
            // cfg4 follow.
            board.Expect(new[] { "svc ver: answered " + version, "svc cfg1: answered 0xA5", "svc cfg2: answered 0x43" }.Concat(lines).ToArray());
            var boxes = new[] { "RedOtschetOn", "GreenOtschetOn", "AnimationOn", "ProcherkiOn", "ZvukOn", "NolOn", "ObuchenieOn", "Too3RazrOn" };
            // cfg1 165 is 0xA5, bits 0, 2, 5 and 7, so boxes 0, 2, 5 and 7 of this list are the
            // ticked ones.
            Assert.Equal(new[] { "RedOtschetOn", "AnimationOn", "NolOn", "Too3RazrOn" }, boxes.Where(b => ui.Get<CheckBox>(b).Checked));
            Assert.Equal(3, ui.Get<ComboBox>("PovedenieTablo").SelectedIndex);
            Assert.Equal("КБМ", ui.Get<ComboBox>("ProtocolSetect").SelectedItem);
            var levels = new[] { "YarkostRed", "YarkostGreen", "UrovenZvuka", "YarkostYellow" }.Select(n => (int)ui.Get<NumericUpDown>(n).Value);
            Assert.Equal(new[] { red, green, volume, yellow }, levels);
            Assert.True(ui.Get<Button>("WriteConfig").Enabled);
        }

        /// <summary>
        /// Writing sends cfg3, cfg4, cfg1 and cfg2 in that order, then reads cfg2 back and selects
        /// the protocol it finds.
        /// </summary>
        [Fact]
        public void WriteConfig_StoresTheBytesAndDetectsAChangedProtocolAgain()
        {
            using var board = new Board(Port, "--cfg1 165 --cfg2 67 --cfg3 55 --cfg4 92");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "КБМ");
            ui.Click("ConfigPage", "ReadConfig", 1);
            ui.Tick("ZvukOn", true);
            // Green 3 becomes 4, so cfg3 0x37 is written as 0x47. ZvukOn is bit 4, so cfg1 0xA5
            // becomes 0xB5.
            ui.Set("YarkostGreen", 4);
            ui.Commit("ProtocolSetect", "РИПАС");
            Assert.Equal(new[] { "Конфигурация записана.", "Протокол связи определен как РИПАС" }, ui.Click("ConfigPage", "WriteConfig", 2));
            // cfg4 0x5C goes back as 0x5A because volume was read as 10. cfg2 0x43 becomes 0x03:
            // the protocol bits change and the low bits are kept.
            board.Expect("svc cfg3 71: cfg3 = 0x47", "svc cfg4 90: cfg4 = 0x5A", "svc cfg1 181: cfg1 = 0xB5",
                "svc cfg2 3: cfg2 = 0x03, protocol RIPAS", "svc cfg2: answered 0x03");
            Assert.Equal("РИПАС", ui.Get<ComboBox>("ProtocolBox").SelectedItem);
            Assert.Equal(115200, ui.Port.BaudRate);
        }

        /// <summary>
        /// Each protocol choice in the config list sets the behaviour index and the dashes box.
        /// </summary>
        [Theory]
        [InlineData("РИПАС", 3, false)]
        [InlineData("ЭЛСИСТАР/ИНФОРМТЕХТРАНС", 2, false)]
        [InlineData("НЕТ", 2, true)]
        public void ConfigProtocolList_SetsItsDefaultBehaviour(string protocol, int behaviour, bool dashes)
        {
            using var board = new Board(Port);
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "РИПАС");
            // The box starts opposite to the expected value, so the assertion shows the protocol
            // choice set it.
            ui.Tick("ProcherkiOn", !dashes);
            ui.Commit("ProtocolSetect", protocol);
            Assert.Equal(behaviour, ui.Get<ComboBox>("PovedenieTablo").SelectedIndex);
            Assert.Equal(dashes, ui.Get<CheckBox>("ProcherkiOn").Checked);
        }

        [Fact]
        public void RipasTestPage_SendsEachCommandAndTheHotkeys()
        {
            using var board = new Board(Port, "--cfg2 2");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "РИПАС");
            // This value becomes the blinking seconds in the green command.
            ui.Set("RipasGreenMig", 5);
            foreach (var (button, line) in new[]
            {
                ("RipasStartRed", "RIPAS #w 65535 0 190: red 190 s"),
                ("RipasStartGreen", "RIPAS #g 65535 0 190 5: green 190 s, blinking 5 s"),
                ("RipasOffTablo", "RIPAS #x 65535 0: off"),
                ("RipasRU", "RIPAS #h 65535 0: manual control (RU)"),
                ("RipasAU", "RIPAS #v 65535 0: automatic control (AU)"),
                ("RipasOU", "RIPAS #d 65535 0: OU"),
                ("ShowRipasCurrentGroup", "RIPAS #a 65535 0: shows group 1"),
                ("ShowRipasCurrentNomer", "RIPAS #A 65535 0: shows number 1"),
                ("RipasTestMode", "svc test1: test mode"),
            })
            {
                ui.Click("RipasTestPage", button);
                board.Expect(line);
            }
            // Turning off the wide addressing makes the commands carry the current group and
            // number instead of 65535 and 0, and enables the two current-value boxes.
            ui.Tick("RipasWideGroup", false);
            ui.Tick("RipasWideNomer", false);
            Assert.True(ui.Get<NumericUpDown>("RipasCurrentGroup").Enabled && ui.Get<NumericUpDown>("RipasCurrentNomer").Enabled);
            ui.Set("RipasNewGroup", 7);
            ui.Set("RipasNewNomer", 3);
            // The board starts at group 1, number 1, and setting the group moves it to group 7.
            ui.Click("RipasTestPage", "RipasSetNewGroup");
            ui.Click("RipasTestPage", "RipasSetNewNomer");
            ui.Set("RipasCurrentGroup", 7);
            // The first number command still went to group 1, so the board logged it as meant for
            // another board; with the current group set to 7 the number reaches it.
            ui.Click("RipasTestPage", "RipasSetNewNomer");
            ui.Set("RipasCurrentNomer", 3);
            // The three hotkeys send red, green and test mode, now addressed to group 7, number 3.
            ui.Key("RipasTestPage", Keys.Oemcomma);
            ui.Key("RipasTestPage", Keys.OemPeriod);
            ui.Key("RipasTestPage", Keys.OemQuestion);
            board.Expect("RIPAS #a 1 1 7 7: group = 7", "RIPAS #A 1 1 3 3: for another board", "RIPAS #A 7 1 3 3: number = 3",
                "RIPAS #w 7 3 190: red 190 s", "RIPAS #g 7 3 190 5: green 190 s, blinking 5 s", "svc test1: test mode");
        }

        [Fact]
        public void ElsistarTestPage_SendsRedAndGreenForEachDirectionAndTheHotkeys()
        {
            using var board = new Board(Port, "--cfg2 34");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "ЭЛСИСТАР/ИНФОРМТЕХТРАНС");
            // The board's own direction starts at 1, so only the first pass is logged as this
            // board's.
            for (var d = 1; d <= 16; d++)
            {
                ui.Set("ElsistarNomerNapr", d);
                ui.Set("ElsistarRedSec", d);
                ui.Set("ElsistarGreenSec", 100 + d);
                ui.Click("ElsistarTestPage", "ElsistarStartRed");
                ui.Click("ElsistarTestPage", "ElsistarStartGreen");
                var mine = d == 1 ? " (this board)" : "";
                board.Expect($"ELSISTAR direction {d} red {d} s{mine}", $"ELSISTAR direction {d} green {100 + d} s{mine}");
            }
            // Uses the direction left at 16 by the loop, so the board's direction becomes 16 and
            // the hotkeys later address it.
            ui.Click("ElsistarTestPage", "ElsistarSetNomerNapr");
            ui.Click("ElsistarTestPage", "ElsistarShowNomerNapr");
            ui.Click("ElsistarTestPage", "ElsistarTestMode");
            ui.Key("ElsistarTestPage", Keys.Oemcomma);
            ui.Key("ElsistarTestPage", Keys.OemPeriod);
            ui.Key("ElsistarTestPage", Keys.OemQuestion);
            board.Expect("svc eladr 16: direction = 16", "svc eladr: shows direction 16", "svc test1: test mode",
                "ELSISTAR direction 16 red 16 s (this board)", "ELSISTAR direction 16 green 116 s (this board)", "svc test1: test mode");
        }

        [Fact]
        public void KbmTestPage_SendsEachCommandAndTheHotkeys()
        {
            using var board = new Board(Port, "--cfg2 66");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "КБМ");
            // The address is set through the broadcast address 255; every later command goes to 5.
            ui.Set("KBMAdress", 5);
            ui.Set("KBMRedSec", 150);
            ui.Set("KBMGreenSec", 40);
            ui.Set("KBM_brightness", 4);
            ui.Set("KBM_volume", 0);
            foreach (var (button, line) in new[]
            {
                ("KBMSetAdress", "KBM to 255: address = 5"),
                ("KBMStartRed", "KBM to 5: red 150 s"),
                ("KBMStartGreen", "KBM to 5: green 40 s"),
                ("KBMOffTablo", "KBM to 5: off"),
                ("KBM_brightness_SET", "KBM to 5: brightness 4"),
                ("KBM_volume_SET", "KBM to 5: volume 0"),
                ("KBM_RR_Red", "KBM to 5: manual red"),
                ("KBM_RR_Green", "KBM to 5: manual green"),
                ("KBM_AU_Red", "KBM to 5: adaptive red"),
                ("KBM_AU_Green", "KBM to 5: adaptive green"),
                ("KBMTeslMode", "svc test1: test mode"),
            })
            {
                ui.Click("KbmTestPage", button);
                board.Expect(line);
            }
            // The config page's test mode button sends the same command as the test page's.
            ui.Click("ConfigPage", "TestMode");
            // With wide addressing on, the hotkeys send to 255 instead of 5.
            ui.Tick("KBMWideAdress", true);
            ui.Key("KbmTestPage", Keys.Oemcomma);
            ui.Key("KbmTestPage", Keys.OemPeriod);
            ui.Key("KbmTestPage", Keys.OemQuestion);
            board.Expect("svc test1: test mode", "KBM to 255: red 150 s", "KBM to 255: green 40 s", "svc test1: test mode");
        }

        /// <summary>
        /// A file made for 2.1.07M is accepted by the board at its default version, and one made
        /// for 1.2.07P is refused except in recovery mode. A different name in the file, or a
        /// corrupt file, is refused. Only an accepted file enables the update button and shows its
        /// path.
        /// </summary>
        [Theory]
        [InlineData("ProtonOrel 2.1.07M", false, false, "Файл успешно прочитан.")]
        [InlineData("ProtonOrel 1.2.07P", false, false, "Данный файл не предназначен для данного оборудования!")]
        [InlineData("Proton 2.1.07M", false, false, "Данный файл не предназначен для данного оборудования!")]
        [InlineData("ProtonOrel 2.1.07M", true, false, "Файл поврежден или имеет не верный формат!")]
        [InlineData("ProtonOrel 1.2.07P", false, true, "Файл успешно прочитан.")]
        public void ChooseFirmware_ChecksTheFileAgainstTheBoard(string text, bool corrupt, bool recovery, string box)
        {
            using var board = new Board(Port, recovery ? "--boot" : "");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "РИПАС");
            if (recovery)
                Assert.StartsWith("Внимание! Включен режим восстановления ПО", ui.Tick("RecoverycheckBox1", true, 1).Single());
            var file = Ui.Hex(Ui.Firmware(text), corrupt);
            Assert.Equal(new[] { box }, ui.ChooseFile(file));
            var accepted = box == "Файл успешно прочитан.";
            Assert.Equal(accepted, ui.Get<Button>("StartUpdate").Enabled);
            Assert.Equal(accepted ? file : "Не выбран.", ui.Get<Label>("label18").Text);
        }

        /// <summary>
        /// Damaged Intel HEX records: non-hex digits, a trailing space, and a byte count of 4 with
        /// only one data byte even though the checksum adds up. Each is inserted just before the
        /// end-of-file record.
        /// </summary>
        [Theory]
        [InlineData(":10000000ZZ")]
        [InlineData(":0100000001FE ")]
        [InlineData(":0400000001FB")]
        public void ChooseFirmware_RefusesADamagedLineAndForgetsTheFileChosenBefore(string line)
        {
            using var board = new Board(Port);
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "РИПАС");
            var data = Ui.Firmware("ProtonOrel 2.1.07M");
            Assert.Equal(new[] { "Файл успешно прочитан." }, ui.ChooseFile(Ui.Hex(data)));
            var file = Ui.Hex(data);
            // A good file is chosen first, so the test shows that refusing the new one also clears
            // the earlier choice.
            File.WriteAllText(file, File.ReadAllText(file).Replace(":00000001FF", line + "\n:00000001FF"));
            Assert.Equal(new[] { "Файл поврежден или имеет не верный формат!" }, ui.ChooseFile(file));
            Assert.False(ui.Get<Button>("StartUpdate").Enabled);
            Assert.Equal("Не выбран.", ui.Get<Label>("label18").Text);
        }

        /// <summary>
        /// bootId picks the boot loader's reply and its erase command. A restart delay of 400 ms
        /// makes the board log one lost byte before it answers. offset moves the start address in
        /// the file, yet flashing still starts at 0x0000.
        /// </summary>
        [Theory]
        [InlineData("WCH-BL1", 20, 0, "boot loader S: answered WCH-BL1", "boot loader E: erase up to 0x0800FC00")]
        [InlineData("STM32BL", 20, 0, "boot loader S: answered STM32BL", "boot loader TE: erase")]
        [InlineData("STM32BL", 400, 0, "restarting: 1 bytes lost", "boot loader S: answered STM32BL", "boot loader TE: erase")]
        [InlineData("STM32BL", 400, 0x100, "restarting: 1 bytes lost", "boot loader S: answered STM32BL", "boot loader TE: erase")]
        public void UpdateFirmware_FlashesTheFileIntoTheBoard(string bootId, int restart, int offset, params string[] start)
        {
            using var board = new Board(Port, $"--boot-id {bootId} --boot-delay {restart}");
            using var ui = new Ui(board);
            ui.Commit("ProtocolBox", "РИПАС");
            var data = Ui.Firmware("ProtonOrel 2.1.07M");
            ui.ChooseFile(Ui.Hex(data, start: offset));
            Assert.Empty(ui.Click("UpdatePage", "StartUpdate"));
            // A second start while the update is running throws instead of starting again.
            Assert.Throws<InvalidOperationException>(() => ui.Click("UpdatePage", "StartUpdate"));
            Assert.Equal(new[] { "ПО обновлено." }, ui.Do(() => { }, 1));
            // The 672-byte image goes in blocks of 256, 256 and 160 bytes at 0x0000, 0x0100 and
            // 0x0200.
            board.Expect(new[] { $"svc reset: boot loader in {restart} ms" }.Concat(start).Concat(new[]
            {
                "boot loader e: flash erased", "boot loader A: address 0x0000", "boot loader b: block size 256",
                "boot loader BF: 256 bytes at 0x0000", "boot loader BF: 256 bytes at 0x0100", "boot loader BF: 160 bytes at 0x0200",
                "boot loader: application started, image 672 bytes",
            }).ToArray());
            // The board's stored image must equal the data bytes whatever the file's offset.
            Assert.Equal(data, File.ReadAllBytes(board.Image));
            ui.Do(() => { });
            // The progress maximum counts the offset too: with 0x100 it is 256 + 672 = 928.
            Assert.Equal(offset + data.Length, ui.Get<ProgressBar>("UpdateProgress").Maximum);
            Assert.False(ui.Get<ProgressBar>("UpdateProgress").Visible);
            Assert.Equal(new[] { "communicationPage" }, ui.Pages);
            // The tab control is enabled again only some time after the final dialog, so this
            // waits up to five seconds for it.
            Assert.True(SpinWait.SpinUntil(() => ui.Get<TabControl>("tabControl1").Enabled, 5000));
        }
    }
}
