/*
 * Builds analyses the way MainForm does for an EXE: ExeAnalyzer, then DetectionRuleBuilder. The
 * analyzer runs off the UI thread so that its awaits don't need the UI thread's message loop.
 */
using DeployForge.Models;
using DeployForge.Services;

namespace DeployForge.Tests;

internal static class Analyses
{
    public static ExeAnalysisResult Of(string installerPath)
    {
        var result = Task.Run(() => new ExeAnalyzer().AnalyzeAsync(installerPath)).Result;
        result.DetectionRules = new DetectionRuleBuilder().BuildDetectionRules(result);
        return result;
    }
}
