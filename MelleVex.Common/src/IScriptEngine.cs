/*
 * Declares the script engine contract for loading and running scripts, writing chat, system and
 * debug text, and showing file dialogs whose outcomes return through two callback delegates.
 */
using System;
using System.IO;
using Imml.Scene;
using Imml.Scene.Controls;
using Imml.Scene.Controls.Base;
using MelleVex.Data;
using MelleVex.Data.Collections;

namespace MelleVex.Common
{
  /// <summary>
  /// Callback for OpenFileDialog, receiving an array of streams and an exception argument.
  /// </summary>
  public delegate void OpenFileHandler(Stream[] result, Exception exception);
  /// <summary>
  /// Callback for SaveFileDialog; its only argument is an exception.
  /// </summary>
  public delegate void SaveFileHandler(Exception exception);

  /// <summary>
  /// Handles situations like running scripts, reading/writing chats and performing operations on elements.
  /// </summary>
  public interface IScriptEngine : IDisposable
  {
    /// <summary>
    /// Removes the previous instances and script objects... The fresh start.
    /// </summary>
    void Clear();

    void LoadObject(object obj, string instanceName);
    void LoadType(string prefix, string nspace);
    void LoadAssembly(string assembly);

    void Load(Script script);
    void WriteLine(string text);
    void WriteChat(string alias, string avatarUri, string chatMesage);
    void WriteSystem(string message);
    void WriteDebug(string message);
    void Navigate(string uri);
    /// <summary>
    /// BeginExecute and Execute each have two overloads: one names a script and function as
    /// strings, the other takes a Script element.
    /// </summary>
    void BeginExecute(string script, string function, object[] args);
    void Execute(string script, string function, object[] args);
    void BeginExecute(Script script, object[] args);
    void Execute(Script script, object[] args);
    /// <summary>
    /// Overload taking an element, its thread-safe trigger list and the event data.
    /// </summary>
    void Execute(ImmlElement element, ThreadSafeList<Trigger> triggers, EventData eventData);
    void Remove(Script script);
    void RemoveCollection(IImmlContainer collection);
    /// <summary>
    /// Because the method returns void, the chosen files can only come back through the handler.
    /// </summary>
    void OpenFileDialog(string title, string filter, bool multiSelect, OpenFileHandler handler);
    /// <summary>
    /// Takes the stream to save and reports the outcome to saveFileHandler.
    /// </summary>
    void SaveFileDialog(Stream stream, string title, string filter, SaveFileHandler saveFileHandler);
    void RequestLogin(string loginReason);
  }
}
