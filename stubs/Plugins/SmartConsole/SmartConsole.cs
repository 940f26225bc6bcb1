// Stand-in for the SmartConsole debug console (a Unity asset, with this project's ObserveCommand): commands and
// variables by name. Nothing is drawn; the start program passes each typed line to SmartConsole.ExecuteLine, on the
// main loop. "name args" runs the command called name, handing it the whole line as the real console does;
// "name value" sets the variable called name, "name" alone prints its value; any other name prints a message.
// Print writes to the log. Visible and Enabled hold what is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using UniRx;
using UnityEngine;

public class SmartConsole : MonoBehaviour
{
    interface IVariable
    {
        void SetText(string text);
    }

    public class Variable<T> : IVariable
    {
        T _value;

        internal Variable(T value)
        {
            _value = value;
        }

        public void Set(T value)
        {
            _value = value;
        }

        public static implicit operator T(Variable<T> variable)
        {
            return variable._value;
        }

        void IVariable.SetText(string text)
        {
            Set((T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return Convert.ToString(_value, CultureInfo.InvariantCulture);
        }
    }

    static SmartConsole _current;

    readonly Dictionary<string, Action<string>> _commands = new Dictionary<string, Action<string>>();
    readonly Dictionary<string, IVariable> _variables = new Dictionary<string, IVariable>();

    public bool Visible { get; set; }

    public bool Enabled { get; set; }

    public static void ExecuteLine(string line)
    {
        if (_current == null)
        {
            Debug.Log("SmartConsole: there is no console to run \"" + line + "\"");
            return;
        }
        try
        {
            _current.Execute(line.Trim());
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void RegisterCommand(string name, Action<string> callback)
    {
        Action<string> existing;
        _commands.TryGetValue(name, out existing);
        _commands[name] = existing + callback;
    }

    public void RemoveCommandIfExists(string name)
    {
        _commands.Remove(name);
    }

    public IObservable<string> ObserveCommand(string name)
    {
        return Observable.FromEvent<string>(h => RegisterCommand(name, h), h => RemoveHandler(name, h));
    }

    public Variable<T> CreateVariable<T>(string name, string description = "", T value = default(T))
    {
        IVariable existing;
        if (_variables.TryGetValue(name, out existing))
        {
            return (Variable<T>)existing;
        }
        var variable = new Variable<T>(value);
        _variables[name] = variable;
        return variable;
    }

    public void Print(string message)
    {
        Debug.Log(message);
    }

    void Awake()
    {
        _current = this;
    }

    void Execute(string line)
    {
        if (line.Length == 0)
        {
            return;
        }
        var space = line.IndexOf(' ');
        var name = space < 0 ? line : line.Substring(0, space);
        var value = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

        Action<string> command;
        IVariable variable;
        if (_commands.TryGetValue(name, out command))
        {
            command(line);
        }
        else if (!_variables.TryGetValue(name, out variable))
        {
            Print("Unknown command or variable: " + name);
        }
        else if (value.Length == 0)
        {
            Print(name + " = " + variable);
        }
        else
        {
            try
            {
                variable.SetText(value);
            }
            catch (FormatException)
            {
                Print(name + " cannot be set to \"" + value + "\"");
            }
        }
    }

    void RemoveHandler(string name, Action<string> handler)
    {
        Action<string> existing;
        if (!_commands.TryGetValue(name, out existing))
        {
            return;
        }
        existing -= handler;
        if (existing == null)
        {
            _commands.Remove(name);
        }
        else
        {
            _commands[name] = existing;
        }
    }
}
