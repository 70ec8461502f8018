/*
 * Starts the wizard: Main applies process-wide visual and text-rendering settings through
 * ApplicationConfiguration.Initialize, then runs MainForm's message loop until that form closes.
 */
using System;
using System.Windows.Forms;
using DeployForge.Forms;

namespace DeployForge;

/// <summary>
/// DeployForge - Wizard-driven Intune deployment tool
/// Windows Forms application for converting installers to Intune Win32 packages
/// </summary>
static class Program
{
    /// <summary>
    /// Windows Forms needs a single-threaded COM apartment on the UI thread for dialogs and the
    /// clipboard. Initialize must run before the first window exists, because these settings can't
    /// change after that.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // Initialize application configuration
        ApplicationConfiguration.Initialize();

        // Run the wizard form
        Application.Run(new MainForm());
    }
}

/// <summary>
/// Application configuration and settings
/// </summary>
static class ApplicationConfiguration
{
    /// <summary>
    /// Initialize application settings
    /// </summary>
    public static void Initialize()
    {
        // Enable visual styles
        Application.EnableVisualStyles();

        // Set text rendering mode
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
