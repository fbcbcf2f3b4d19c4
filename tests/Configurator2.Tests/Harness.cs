using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Configurator_2;

namespace Configurator2.Tests
{
    /// <summary>
    /// The board stand-in (stubs/Board) run with mono on its own pty, linked at Port. It writes
    /// its flashed image to Image.
    /// </summary>
    sealed class Board : IDisposable
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();
        int next;
        public readonly string Port;
        public readonly string Image = Path.GetTempFileName();

        public Board(string port, string options = "")
        {
            Port = port;
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Board.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {port} --image {Image} {options}")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.OutputDataReceived += (s, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Wait(null);
        }

        /// <summary>
        /// Waits for each line in turn among what the board prints; other lines are passed over.
        /// </summary>
        public void Expect(params string[] expected)
        {
            foreach (var line in expected)
                Wait(line);
        }

        /// <summary>
        /// null stands for any line.
        /// </summary>
        void Wait(string line)
        {
            for (var until = DateTime.Now.AddSeconds(5); !Found(line); Thread.Sleep(20))
                if (DateTime.Now > until)
                    lock (lines)
                        throw new TimeoutException($"board never printed \"{line}\"; it printed:\n{string.Join("\n", lines)}");
        }

        bool Found(string line)
        {
            lock (lines)
                for (; next < lines.Count; next++)
                    if (line == null || lines[next] == line)
                    {
                        next++;
                        return true;
                    }
            return false;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            File.Delete(Port);
            File.Delete(Image);
        }
    }

    /// <summary>
    /// Form1 shown on one STA thread shared by all tests, driven as a user drives it: each action
    /// runs on that thread, and the message boxes it opens are read and closed.
    /// </summary>
    sealed class Ui : IDisposable
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly Control thread = Start();
        readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly Form1 Form;

        static Control Start()
        {
            Control control = null;
            var ready = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.WaitOne();
            return control;
        }

        /// <summary>
        /// Starts the form; when the first port listed is not the board's, the board's is chosen.
        /// </summary>
        public Ui(Board board = null)
        {
            Form1 form = null;
            Do(() => { form = new Form1(); form.Show(); });
            Form = form;
            if (board != null && Port.PortName != board.Port)
                Choose(board.Port);
        }

        public T Get<T>(string name) => (T)typeof(Form1).GetField(name, Hidden).GetValue(Form);

        public SerialPort Port => Get<SerialPort>("port");

        public string[] Pages => Get<TabControl>("tabControl1").TabPages.Cast<TabPage>().Select(p => p.Name).ToArray();

        /// <summary>
        /// Runs action on the form's thread and returns the text of each message box shown until
        /// it has ended and at least boxes were shown.
        /// </summary>
        public List<string> Do(Action action, int boxes = 0)
        {
            Exception error = null;
            var done = thread.BeginInvoke((MethodInvoker)(() => { try { action(); } catch (Exception e) { error = e; } }));
            var texts = new List<string>();
            for (var until = DateTime.Now.AddSeconds(30); !done.IsCompleted || texts.Count < boxes; Thread.Sleep(50))
            {
                if (DateTime.Now > until)
                    throw new TimeoutException("message boxes: " + string.Join(" | ", texts));
                Form[] forms;
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (var box in forms.Where(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated && f.Visible && seen.Add(f)))
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", Hidden).GetValue(box));
                    box.BeginInvoke((MethodInvoker)box.Close);
                }
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return texts;
        }

        static void Raise(object control, string method, EventArgs e) => control.GetType().GetMethod(method, Hidden).Invoke(control, new object[] { e });

        /// <summary>
        /// Opens the list of ports (which refreshes it) and picks port.
        /// </summary>
        public List<string> Choose(string port) => Do(() =>
        {
            var list = Get<ComboBox>("CommunicationBox");
            Raise(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            list.SelectedItem = port;
            Raise(list, "OnSelectionChangeCommitted", EventArgs.Empty);
        });

        public List<string> Commit(string list, string item, int boxes = 0) => Do(() =>
        {
            Get<ComboBox>(list).SelectedItem = item;
            Raise(Get<ComboBox>(list), "OnSelectionChangeCommitted", EventArgs.Empty);
        }, boxes);

        public List<string> Click(string page, string button, int boxes = 0) => Do(() =>
        {
            Get<TabControl>("tabControl1").SelectedTab = Get<TabPage>(page);
            if (!Get<Button>(button).CanSelect)
                throw new InvalidOperationException(button + " cannot be clicked");
            Get<Button>(button).PerformClick();
        }, boxes);

        public List<string> Key(string page, Keys key) => Do(() =>
        {
            Get<TabControl>("tabControl1").SelectedTab = Get<TabPage>(page);
            Raise(Get<TabControl>("tabControl1"), "OnKeyDown", new KeyEventArgs(key));
        });

        public List<string> Set(string name, decimal value) => Do(() => Get<NumericUpDown>(name).Value = value);

        public List<string> Tick(string name, bool value, int boxes = 0) => Do(() => Get<CheckBox>(name).Checked = value, boxes);

        /// <summary>
        /// What the dialog does when the user picks path and presses Open.
        /// </summary>
        public List<string> ChooseFile(string path) => Do(() =>
        {
            Get<OpenFileDialog>("openFileDialog1").FileName = path;
            Raise(Get<OpenFileDialog>("openFileDialog1"), "OnFileOk", new CancelEventArgs());
        }, 1);

        public void Dispose() => Do(() => { Form.Close(); Form.Dispose(); });

        /// <summary>
        /// 0x2A0 bytes of non-ASCII filler with text at 0x120.
        /// </summary>
        public static byte[] Firmware(string text)
        {
            var data = Enumerable.Range(0, 0x2A0).Select(i => (byte)(0x80 + i % 0x60)).ToArray();
            Encoding.ASCII.GetBytes(text).CopyTo(data, 0x120);
            return data;
        }

        /// <summary>
        /// Intel HEX file of data at offset start after an extended address record, in 16-byte
        /// records; the sixth record's checksum is off by one when corrupt.
        /// </summary>
        public static string Hex(byte[] data, bool corrupt = false, int start = 0)
        {
            var text = new StringBuilder(":020000040800F2\n");
            for (var at = 0; at < data.Length; at += 16)
            {
                var record = new byte[] { 16, (byte)((start + at) >> 8), (byte)(start + at), 0 }.Concat(data.Skip(at).Take(16)).ToList();
                record.Add((byte)(0 - record.Sum(b => b) + (corrupt && at == 0x50 ? 1 : 0)));
                text.Append(':').Append(string.Concat(record.Select(b => b.ToString("X2")))).Append('\n');
            }
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
            File.WriteAllText(path, text + ":00000001FF\n");
            return path;
        }
    }
}
