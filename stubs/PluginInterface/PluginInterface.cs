// Stand-in for the host program's plug-in contract, which is not to be had: only the members
// that the plug-in and the host example use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Com.CalvaZa.RemotePayment.PluginInterface
{
    /// <summary>A plug-in that the host loads</summary>
    public interface IPlugin
    {
        /// <summary>Plug-in's name</summary>
        string Name { get; }

        /// <summary>Commands the plug-in registers with the host</summary>
        ArrayList Commands { get; }

        /// <summary>The host that loaded the plug-in</summary>
        IPluginHost Host { get; set; }

        /// <summary>Command images, in the order of the commands</summary>
        ImageList IconList { get; }
    }

    /// <summary>Services the host offers its plug-ins</summary>
    public interface IPluginHost
    {
        /// <summary>All loaded checks; Tables[0] holds them</summary>
        DataSet GetAllChecks();

        /// <summary>The checks the user selected, as a copy</summary>
        DataSet GetSelectedChecks();

        /// <summary>Loads the checks with these IDs</summary>
        void GetChecks(List<int> ids);

        /// <summary>The host's own row of a check, or null</summary>
        DataRow GetOriginalRowById(int id);

        /// <summary>Stores the changes made to the host's rows</summary>
        void TransmitUpdates(bool refresh);

        /// <summary>Shows an information message</summary>
        void ShowInfoMessage(string message, string caption);

        /// <summary>Shows a warning message</summary>
        void ShowWarningMessage(string message, string caption);

        /// <summary>Shows an error message</summary>
        void ShowStopMessage(string message, string caption);

        /// <summary>Logs an error</summary>
        void LogError(string message, Exception exception);
    }

    /// <summary>A command that a plug-in offers the host</summary>
    public class Command
    {
        /// <summary>Creates a command; the three flags are the host's own, which the example does not read</summary>
        public Command(string name, EventHandler handler, bool flag1, bool flag2, bool flag3, int imageIndex)
        {
            Name = name;
            Handler = handler;
            ImageIndex = imageIndex;
        }

        /// <summary>Command's name</summary>
        public string Name { get; private set; }

        /// <summary>Handler the host calls when the command is chosen</summary>
        public EventHandler Handler { get; private set; }

        /// <summary>Index of the command's image in the plug-in's IconList</summary>
        public int ImageIndex { get; private set; }
    }
}
