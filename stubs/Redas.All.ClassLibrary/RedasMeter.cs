// Stand-in for the maker's radio library RedasMeter and for the IC4 module behind the radio link.
// The real library talks over a serial port; this one does no serial I/O: the port name is only
// kept, and each RF address gets a module held in memory while the program runs (configuration
// memory mapped at 0x1000, mode and clock). Every result comes from the queued parameters and the
// module's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Redas.All.ClassLibrary.Comunication
{
    public class RedasMeter
    {
        public enum eCommand
        {
            eMeter_nothing,
            eMeter_All_data,
            eMeter_write_memory,
            eMeter_Module_identification,
            eMeter_set_mode,
            eMeter_set_time
        }

        public struct STR_ADR
        {
            public byte[] Data;
            public UInt16 adresa;
            public UInt16 delka;
        }

        public struct STR_DEVICE
        {
            public bool no_open;
            public bool no_close;
            public string strCOM;
        }

        public struct STR_PROVED
        {
            public bool proved;
        }

        public struct STR_PARAM
        {
            public string adresa;
            public string heslo;
            public string param1;
            public string param2;
            public eCommand command;
            public bool sopen;
            public STR_ADR str_adr;
            public STR_DEVICE str_device;
            public STR_PROVED str_wkpcfg;
            public STR_PROVED str_timeout;
            public STR_PROVED str_wakeup;
        }

        public struct STR_RESULT
        {
            public bool result;
            public eCommand command;
            public ArrayList ResultData;
        }

        public delegate void StringDelegat(string message);
        public delegate void ResultDelegat(STR_RESULT result);
        public delegate void StartProgressBar(int rozpeti, int startValue);
        public delegate void RunProgressBar(double value);
        public delegate void StartRunProgressBar(int startValue);
        public delegate void EndRunProgressBar();

        public event StringDelegat MessageEvent;
        public event ResultDelegat ResultEvent;
        public event StartProgressBar startProgresBar;
        public event RunProgressBar runProgressBar;
        public event StartRunProgressBar startRunProgressBar;
        public event EndRunProgressBar endRunProgressBar;

        public Thread thread;

        private volatile bool stop;
        private string strCOM;

        /// <summary>
        /// The modules in range, one per RF address (adresa).
        /// </summary>
        private static readonly Dictionary<string, Module> modules = new Dictionary<string, Module>();

        private class Module
        {
            public const int MemoryStart = 0x1000;
            // Erased configuration memory reads as 0xFF.
            public byte[] memory = Enumerable.Repeat((byte)0xFF, 0x100).ToArray();
            public string mode = "00";
            // The clock runs from the last set_time; offset from the local time.
            public TimeSpan clock = TimeSpan.Zero;
        }

        public static string[] RetNamePorts()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Runs the queued STR_PARAMs in order on thread and returns at once. One ResultEvent is
        /// raised, for the first step that fails or else for the last one.
        /// </summary>
        public bool StartRF(string port, ArrayList commands, STR_PARAM param)
        {
            if (string.IsNullOrEmpty(port) || commands == null || commands.Count == 0 || (thread != null && thread.IsAlive))
            {
                return false;
            }
            strCOM = port;
            stop = false;
            // A copy, because the caller clears its queue for the next session.
            STR_PARAM[] queue = (STR_PARAM[])commands.ToArray(typeof(STR_PARAM));
            thread = new Thread(() => run(queue));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>
        /// Only signals the session to end; it never waits for the thread.
        /// </summary>
        public void StopApp()
        {
            stop = true;
        }

        private void run(STR_PARAM[] queue)
        {
            STR_RESULT result = new STR_RESULT();
            if (startProgresBar != null) startProgresBar(queue.Length, 0);
            for (int i = 0; i < queue.Length && !stop; i++)
            {
                result = execute(queue[i]);
                if (MessageEvent != null) MessageEvent(strCOM + ": " + queue[i].command.ToString() + (result.result ? " OK" : " failed"));
                if (runProgressBar != null) runProgressBar(i + 1);
                if (!result.result) break;
            }
            if (endRunProgressBar != null) endRunProgressBar();
            if (!stop && ResultEvent != null) ResultEvent(result);
        }

        private STR_RESULT execute(STR_PARAM param)
        {
            STR_RESULT result = new STR_RESULT();
            result.command = param.command;
            result.ResultData = new ArrayList();

            Module module;
            lock (modules)
            {
                if (!modules.TryGetValue(param.adresa, out module))
                {
                    module = new Module();
                    modules.Add(param.adresa, module);
                }
            }

            lock (module)
            {
                switch (param.command)
                {
                    case eCommand.eMeter_set_mode:
                        module.mode = param.param1;
                        result.result = true;
                        break;
                    case eCommand.eMeter_write_memory:
                        // Only on a link opened by set_mode "11"; str_adr.adresa is the offset in
                        // the configuration memory.
                        byte[] data = param.str_adr.Data;
                        if (module.mode != "11" || data == null || param.str_adr.adresa + data.Length > module.memory.Length) break;
                        Array.Copy(data, 0, module.memory, param.str_adr.adresa, data.Length);
                        result.result = true;
                        break;
                    case eCommand.eMeter_All_data:
                        int start = param.str_adr.adresa - Module.MemoryStart;
                        if (start < 0 || start + param.str_adr.delka > module.memory.Length) break;
                        for (int i = 0; i < param.str_adr.delka; i++)
                        {
                            result.ResultData.Add((int)module.memory[start + i]);
                        }
                        result.result = true;
                        break;
                    case eCommand.eMeter_set_time:
                        DateTime time;
                        if (!DateTime.TryParseExact(param.param1, "dd MM yy HH mm ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)) break;
                        module.clock = time - DateTime.Now;
                        result.result = true;
                        break;
                    case eCommand.eMeter_Module_identification:
                        result.ResultData.Add("Address: " + param.adresa);
                        result.ResultData.Add("Mode: " + module.mode);
                        result.ResultData.Add("Clock: " + (DateTime.Now + module.clock).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                        result.result = true;
                        break;
                }
            }
            return result;
        }
    }
}
