// Stand-in for the traffic-light countdown board on the serial line. It owns a pseudo-terminal,
// links the slave end under a /dev/ttyUSB* name, and answers only at the line speed and parity of
// the protocol in cfg2 (its boot loader at 19200 without parity), as the real board does. It
// speaks every exchange of Form1, checks every checksum, prints one line for each frame it
// understood and what it changed, and keeps the flashed image.
//
//   mono Board.exe [--port /dev/ttyUSB0] [--version 2.1.05M] [--cfg1 N] [--cfg2 N] [--cfg3 N]
//       [--cfg4 N] [--boot-id WCH-BL1] [--boot-delay MS] [--image FILE] [--boot]
//
// Its РИПАС group and number, ЭЛСИСТАР direction and КБМ address start at 1. --boot-id is the
// boot loader's seven-character answer to 'S' (its block size is 256), --boot-delay the time it
// takes to restart into the boot loader (bytes sent meanwhile are lost),
// --image the file it writes the flashed image to, --boot starts it in the boot loader (a board
// whose update failed). Ctrl+C removes the link.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Board
{
    static class Program
    {
        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int symlink(string target, string link);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);

        const int O_RDWR = 2, O_NOCTTY = 0x100;
        const byte Ack = 0x79;

        static int master;
        static string version;
        static byte[] cfg = { 0x3F, 0x02, 0x7A, 0xAA };
        static int group = 1, number = 1, direction = 1, address = 1, blockSize = 256, bootDelay;
        static string bootId, imageFile;
        static readonly List<byte> frame = new List<byte>();
        static bool boot, synced, flashed;
        static DateTime bootFrom, lastByte;
        static readonly byte[] image = new byte[0x10000];
        static int imageEnd, writeAddress;

        static string Option(string[] args, string name, string fallback)
        {
            var i = Array.IndexOf(args, "--" + name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
        }

        static void Main(string[] args)
        {
            var port = Option(args, "port", "/dev/ttyUSB0");
            version = Option(args, "version", "2.1.05M");
            for (var i = 0; i < 4; i++)
                cfg[i] = byte.Parse(Option(args, "cfg" + (i + 1), cfg[i].ToString()));
            bootId = Option(args, "boot-id", "WCH-BL1");
            bootDelay = int.Parse(Option(args, "boot-delay", "20"));
            imageFile = Option(args, "image", null);
            boot = args.Contains("--boot");

            master = posix_openpt(O_RDWR | O_NOCTTY);
            grantpt(master);
            unlockpt(master);
            var slave = Marshal.PtrToStringAnsi(ptsname(master));
            // The board holds the slave end too, so the line never hangs up while the program
            // closes and opens the port.
            open(slave, O_RDWR | O_NOCTTY);
            File.Delete(port);
            symlink(slave, port);
            Console.CancelKeyPress += (s, e) => File.Delete(port);
            Say($"board on {port} ({slave}): version {version}, cfg {string.Join(" ", cfg.Select(c => c.ToString("X2")))}, " +
                (boot ? "in its boot loader at 19200 none" : $"protocol {Name()} at {Settings(cfg[1] >> 5) ?? "no settings"}"));

            var buffer = new byte[4096];
            var fds = new PollFd { fd = master, events = 1 };
            while (true)
            {
                var count = poll(ref fds, 1, 100) > 0 ? (int)read(master, buffer, (IntPtr)buffer.Length) : 0;
                if (count <= 0)
                {
                    // The boot loader starts the application once it has been flashed and the
                    // line has been quiet for a second.
                    if (boot && flashed && (DateTime.Now - lastByte).TotalSeconds > 1)
                    {
                        boot = false;
                        frame.Clear();
                        Say($"boot loader: application started, image {imageEnd} bytes");
                    }
                    continue;
                }
                lastByte = DateTime.Now;
                var settings = LineSettings();
                if (boot && DateTime.Now < bootFrom)
                    Say($"restarting: {count} bytes lost");
                else if (boot && settings != "19200 none")
                    Say($"boot loader: {count} bytes at {settings} not understood");
                else
                    for (var i = 0; i < count; i++)
                        if (boot) Boot(buffer[i]); else Receive(buffer[i], settings);
            }
        }

        static void Say(string line)
        {
            Console.WriteLine(line);
        }

        static void Write(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }

        static int Sum(byte[] data, int length)
        {
            var sum = 0;
            for (var i = 0; i < length; i++)
                sum += data[i];
            return sum & 0xFF;
        }

        /// <summary>
        /// Speed and parity the program set on its end, read from the master. A pty drops PARENB
        /// and keeps PARODD, so odd parity shows as PARODD.
        /// </summary>
        static string LineSettings()
        {
            var termios = new byte[64];
            tcgetattr(master, termios);
            var cflag = BitConverter.ToUInt32(termios, 8);
            var speed = cflag & 0x100F;
            return (speed == 0x1002 ? "115200" : speed == 0xE ? "19200" : speed == 0xD ? "9600" : "B" + speed) +
                ((cflag & 0x200) != 0 ? " odd" : " none");
        }

        static string Settings(int protocol)
        {
            return protocol == 0 ? "115200 none" : protocol == 1 || protocol == 7 ? "9600 odd" : protocol == 2 ? "19200 none" : null;
        }

        static string Name()
        {
            var protocol = cfg[1] >> 5;
            return protocol == 0 ? "RIPAS" : protocol == 1 ? "ELSISTAR" : protocol == 2 ? "KBM" : protocol == 7 ? "NONE" : "code " + protocol;
        }

        /// <summary>
        /// Collects one frame of the application: "svc ..." and РИПАС "#..." text up to CR,
        /// ЭЛСИСТАР 29 bytes from 0x00, КБМ 5 bytes from 0x6E. Other bytes are noise.
        /// </summary>
        static void Receive(byte b, string settings)
        {
            frame.Add(b);
            var first = frame[0];
            var text = first == 's' || first == '#';
            if (text ? b != 0x0D && frame.Count < 64 : first == 0x00 ? frame.Count < 29 : first == 0x6E && frame.Count < 5)
                return;
            var bytes = frame.ToArray();
            frame.Clear();
            if (!text && first != 0x00 && first != 0x6E)
                return;
            var shown = text ? Encoding.ASCII.GetString(bytes, 0, bytes.Length - (first == 's' ? 2 : 1)) : BitConverter.ToString(bytes);
            var protocol = cfg[1] >> 5;
            if (settings != Settings(protocol))
                Say($"not understood at {settings}: {shown}");
            else if (first == 's')
                Service(bytes, shown);
            else if (first == '#' && protocol == 0)
                Ripas(shown);
            else if (first == 0x00 && protocol == 1)
                Elsistar(bytes);
            else if (first == 0x6E && protocol == 2)
                Kbm(bytes);
            else
                Say($"not protocol {Name()}: {shown}");
        }

        /// <summary>
        /// Data, the negated 8-bit sum of the data, CR.
        /// </summary>
        static void Reply(byte[] data)
        {
            Write(data.Concat(new[] { (byte)(0 - Sum(data, data.Length)), (byte)0x0D }).ToArray());
        }

        static void Service(byte[] bytes, string text)
        {
            if (Sum(bytes, bytes.Length - 1) != 0)
            {
                Say($"checksum error: {text}");
                return;
            }
            var words = text.Split(' ');
            var n = words[1].StartsWith("cfg") ? words[1][3] - '1' : -1;
            if (text == "svc ver")
            {
                // The text, its terminating zero, the checksum and CR: ten bytes at most.
                var shown = version.Substring(0, Math.Min(version.Length, 7));
                Reply(Encoding.ASCII.GetBytes(shown + "\0"));
                Say($"svc ver: answered {shown}");
            }
            else if (n >= 0 && words.Length == 2)
            {
                Reply(Encoding.ASCII.GetBytes($"cfg{n + 1} ").Concat(new[] { cfg[n] }).ToArray());
                Say($"svc cfg{n + 1}: answered 0x{cfg[n]:X2}");
            }
            else if (n >= 0)
            {
                cfg[n] = byte.Parse(words[2]);
                Write(Encoding.ASCII.GetBytes("OK\r"));
                Say($"svc cfg{n + 1} {words[2]}: cfg{n + 1} = 0x{cfg[n]:X2}" + (n == 1 ? $", protocol {Name()}" : ""));
            }
            else if (text == "svc test1")
                Say("svc test1: test mode");
            else if (words[1] == "eladr" && words.Length > 2 && words[2] != "")
            {
                direction = int.Parse(words[2]);
                Say($"svc eladr {words[2]}: direction = {direction}");
            }
            else if (words[1] == "eladr")
                Say($"svc eladr: shows direction {direction}");
            else if (text == "svc reset")
            {
                boot = true;
                synced = false;
                flashed = false;
                bootFrom = DateTime.Now.AddMilliseconds(bootDelay);
                Say($"svc reset: boot loader in {bootDelay} ms");
            }
            else
                Say($"unknown command: {text}");
        }

        /// <summary>
        /// Same checksum as Form1.RIPAScrc.
        /// </summary>
        static byte RipasCrc(string data)
        {
            var crc = 0;
            foreach (var c in data)
            {
                crc = (crc + c) << 1;
                crc = (crc + (crc >> 8)) & 0xFF;
            }
            return (byte)crc;
        }

        static void Ripas(string text)
        {
            var dollar = text.LastIndexOf('$');
            if (dollar < 0 || RipasCrc(text.Substring(0, dollar)) != Convert.ToByte(text.Substring(dollar + 1), 16))
            {
                Say($"RIPAS checksum error: {text}");
                return;
            }
            var v = text.Substring(3, dollar - 3).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            var mine = (v[0] == 65535 || v[0] == group) && (v[1] == 0 || v[1] == number);
            var change = "";
            switch (text[1])
            {
                case 'w': change = $"red {v[2]} s"; break;
                case 'g': change = $"green {v[2]} s, blinking {v[3]} s"; break;
                case 'x': change = "off"; break;
                case 'h': change = "manual control (RU)"; break;
                case 'v': change = "automatic control (AU)"; break;
                case 'd': change = "OU"; break;
                case 'a':
                    if (mine && v.Length > 2) group = v[2];
                    change = v.Length > 2 ? $"group = {group}" : $"shows group {group}";
                    break;
                case 'A':
                    if (mine && v.Length > 2) number = v[2];
                    change = v.Length > 2 ? $"number = {number}" : $"shows number {number}";
                    break;
            }
            Say($"RIPAS {text.Substring(0, dollar).TrimEnd()}: " + (mine ? change : "for another board"));
        }

        static void Elsistar(byte[] f)
        {
            if (f[1] != 0x0E || f[2] != 0x0A || f[3] != 0x1D || (f[4] != 0xA0 && f[4] != 0xA8) || f[5] != 0x06 || f[6] != 0x03 || Sum(f, 28) != f[28])
            {
                Say($"ELSISTAR frame error: {BitConverter.ToString(f)}");
                return;
            }
            // Bytes 8..15 carry red and 16..23 green, for directions 1..8 (0xA0) or 9..16 (0xA8).
            var parts = new List<string>();
            for (var i = 8; i < 24; i++)
            {
                if (f[i] == 0xFF) continue;
                var d = (f[4] == 0xA8 ? 8 : 0) + (i < 16 ? i - 7 : i - 15);
                parts.Add($"direction {d} {(i < 16 ? "red" : "green")} {f[i]} s" + (d == direction ? " (this board)" : ""));
            }
            Say("ELSISTAR " + string.Join(", ", parts));
        }

        static void Kbm(byte[] f)
        {
            if (Sum(f, 5) != 0)
            {
                Say($"KBM checksum error: {BitConverter.ToString(f)}");
                return;
            }
            var command = f[2] & 0x3F;
            var value = (f[2] >> 6) | (f[3] << 2);
            var mine = f[1] == 0xFF || f[1] == address;
            if (mine && command == 12) address = value;
            var change = command == 0 ? "off" : command == 1 ? $"green {value} s" : command == 2 ? $"red {value} s" :
                command == 8 ? "manual green" : command == 9 ? "manual red" : command == 10 ? "adaptive green" :
                command == 11 ? "adaptive red" : command == 12 ? $"address = {address}" : command == 13 ? $"brightness {value}" :
                command == 14 ? $"volume {value}" : $"command {command} value {value}";
            Say($"KBM to {f[1]}: " + (mine ? change : "for another board"));
        }

        /// <summary>
        /// The boot loader waits for 'S', then takes 'E' + erase end address, "TE", 'e' (erase),
        /// 'A' + address, 'b' (block size) and 'B' size 'F' data blocks, acknowledging each.
        /// </summary>
        static void Boot(byte b)
        {
            frame.Add(b);
            var c = (char)frame[0];
            var need = c == 'S' || c == 'e' || c == 'b' ? 1 : c == 'T' ? 2 : c == 'A' ? 3 : c == 'E' ? 5 :
                c == 'B' ? (frame.Count < 4 ? 4 : 4 + (frame[1] << 8 | frame[2])) : 0;
            if (need == 0 || (!synced && c != 'S'))
            {
                frame.Clear();
                return;
            }
            if (frame.Count < need)
                return;
            var f = frame.ToArray();
            frame.Clear();
            switch (c)
            {
                case 'S':
                    synced = true;
                    Write(Encoding.ASCII.GetBytes(bootId));
                    Say($"boot loader S: answered {bootId}");
                    return;
                case 'E':
                    Say($"boot loader E: erase up to 0x{f[1]:X2}{f[2]:X2}{f[3]:X2}{f[4]:X2}");
                    break;
                case 'T':
                    Say($"boot loader T{(char)f[1]}: erase");
                    break;
                case 'e':
                    Array.Clear(image, 0, image.Length);
                    imageEnd = 0;
                    Say("boot loader e: flash erased");
                    break;
                case 'A':
                    writeAddress = f[1] << 8 | f[2];
                    Say($"boot loader A: address 0x{writeAddress:X4}");
                    break;
                case 'b':
                    Write(new[] { Ack, (byte)(blockSize >> 8), (byte)blockSize });
                    Say($"boot loader b: block size {blockSize}");
                    return;
                case 'B':
                    Array.Copy(f, 4, image, writeAddress, f.Length - 4);
                    Say($"boot loader B{(char)f[3]}: {f.Length - 4} bytes at 0x{writeAddress:X4}");
                    writeAddress += f.Length - 4;
                    imageEnd = Math.Max(imageEnd, writeAddress);
                    flashed = true;
                    if (imageFile != null)
                        File.WriteAllBytes(imageFile, image.Take(imageEnd).ToArray());
                    break;
            }
            Write(new[] { Ack });
        }
    }
}
