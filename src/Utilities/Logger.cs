/*
 * Formats timestamped, level-tagged messages and broadcasts them through one static event, so any
 * UI can show them by subscribing. All four methods share the same shape and differ only in the
 * level word. Nothing is stored, so messages raised before a subscriber attaches are lost.
 */
using System;

namespace DeployForge.Utilities;

/// <summary>
/// Simple static logger for application events
/// </summary>
public static class Logger
{
    /// <summary>
    /// Event fired when a log message is generated
    /// Subscribe to this event to receive log messages in your UI
    /// </summary>
    public static event Action<string>? LogMessage;

    /// <summary>
    /// Log an information message
    /// </summary>
    public static void Info(string message)
    {
        // The stamp uses local time to the second, so messages raised within the same second carry
        // identical stamps.
        var formattedMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] INFO: {message}";
        // The null-conditional call skips the invoke when nobody subscribes. Handlers run
        // synchronously on the caller's thread, so a UI handler reached from a worker thread must
        // marshal to the UI thread itself.
        LogMessage?.Invoke(formattedMessage);
    }

    /// <summary>
    /// Log an error message
    /// </summary>
    public static void Error(string message)
    {
        var formattedMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] ERROR: {message}";
        LogMessage?.Invoke(formattedMessage);
    }

    /// <summary>
    /// Log a warning message
    /// </summary>
    public static void Warning(string message)
    {
        var formattedMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] WARNING: {message}";
        LogMessage?.Invoke(formattedMessage);
    }

    /// <summary>
    /// Log a success message
    /// </summary>
    public static void Success(string message)
    {
        var formattedMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] SUCCESS: {message}";
        LogMessage?.Invoke(formattedMessage);
    }
}
