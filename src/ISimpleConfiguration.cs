/*
 * Declares two disposable contracts: a named-value store with typed get, try-get and set
 * operations for bool, int and string values, a change flag and event, a read-only flag and Save;
 * and a logger that writes events or messages tagged with a VerbosityLevel.
 */
using System;

namespace Synovex.Utilities
{
    public interface ISimpleConfiguration : IDisposable
    {
        event EventHandler Changed;

        bool IsChanged { get; }

        bool IsReadOnly { get; }

        bool GetValueOrDefault(string name, bool defaultValue);

        int GetValueOrDefault(string name, int defaultValue);

        string GetValueOrDefault(string name, string defaultValue);

        void Save();

        void SetValue(string name, bool value);

        void SetValue(string name, int value);

        void SetValue(string name, string value);

        bool TryGet(string name, out bool value);

        bool TryGet(string name, out int value);

        bool TryGet(string name, out string value);
    }

    public interface ISimpleLogger : IDisposable
    {
        void WriteEvent(VerbosityLevel level, string eventTxt);

        void WriteMessage(VerbosityLevel level, string message);
    }
}
