/*
 * Checks InstalledApplicationVerifier against real uninstall entries. Each test writes one with
 * InstalledEntry and points an ExeAnalysisResult at it by product code or by names. It then checks
 * the match, the executables found in the install folder, the detection rules and the uninstall
 * command.
 */
using DeployForge.Models;
using DeployForge.Services;

namespace DeployForge.Tests;

public class VerifierTests
{
    [Fact]
    public void Verify_MatchesTheEntryAndVerifiesRulesAndUninstall()
    {
        using var entry = new InstalledEntry("Verify Test App", "Contoso Labs");
        var result = new InstalledApplicationVerifier().VerifyInstallation(
            new ExeAnalysisResult { ProductName = "DeployForge", MsiProductCode = entry.ProductCode });

        Assert.True(result.IsInstalled);
        Assert.Equal(MatchConfidence.Exact, result.MatchConfidence);
        Assert.Equal("DeployForge.exe", result.PrimaryExecutable!.FileName);
        Assert.True(result.PrimaryExecutable.IsPrimaryExecutable);
        Assert.Equal("DeployForge.exe (v1.0.0.0)", result.EnumeratedExecutables.Single().GetDisplayName());
        // The index checks below depend on this order: index 1 is the first File rule, and index 3
        // is the entry's registry key.
        Assert.Equal(new[] { DetectionRuleType.MsiProductCode, DetectionRuleType.File, DetectionRuleType.File, DetectionRuleType.Registry },
            result.VerifiedDetectionRules.Select(r => r.Type).ToArray());
        Assert.Equal("1.0.0.0", result.VerifiedDetectionRules[1].FileVersion);
        Assert.Equal(entry.KeyPath, result.VerifiedDetectionRules[3].RegistryPath, ignoreCase: true);
        // The stored "MsiExec.exe /I{code}" becomes a silent removal: /I turns into /X and /qn is
        // appended.
        Assert.Equal($"MsiExec.exe /X{entry.ProductCode} /qn", result.VerifiedUninstallCommand);
        Assert.Equal(ConfidenceLevel.High, result.OverallConfidence);
    }

    [Fact]
    public void Verify_ValidatesSignaturesOnlyOfUnchangedExecutables_AndRemovesOnALowerCaseSwitch()
    {
        // Trust is set up first and disposed last, after the entry, so Signed.exe's chain can
        // validate.
        using var trust = SignedFiles.Trust();
        using var entry = new InstalledEntry("Verify Test App", "Contoso Labs", "/i");
        File.Copy(SignedFiles.Signed, Path.Combine(entry.InstallLocation, "Signed.exe"));
        File.Copy(SignedFiles.Tampered, Path.Combine(entry.InstallLocation, "Tampered.exe"));
        var result = new InstalledApplicationVerifier().VerifyInstallation(new ExeAnalysisResult { MsiProductCode = entry.ProductCode });

        Assert.True(result.EnumeratedExecutables.Single(e => e.FileName == "Signed.exe").IsSignatureValid);
        var tampered = result.EnumeratedExecutables.Single(e => e.FileName == "Tampered.exe");
        Assert.True(tampered.IsSigned);
        // Tampered.exe still carries a signature, but the byte changed after signing must make it
        // invalid.
        Assert.False(tampered.IsSignatureValid);
        // A lower-case /i switch is rewritten to /X just as /I is.
        Assert.Equal($"MsiExec.exe /X{entry.ProductCode} /qn", result.VerifiedUninstallCommand);
    }

    /// <summary>
    /// The product code wins over any names. The full name in another case gives High, a partial
    /// name plus a partial publisher gives Medium, either alone gives Low, and neither gives
    /// NoMatch.
    /// </summary>
    [Theory]
    [InlineData(true, "Other", "Nobody", MatchConfidence.Exact)]
    [InlineData(false, "verify test app", "Nobody", MatchConfidence.High)]
    [InlineData(false, "Verify Test", "Contoso", MatchConfidence.Medium)]
    [InlineData(false, "Verify Test", "Nobody", MatchConfidence.Low)]
    [InlineData(false, "Unrelated", "Contoso Labs", MatchConfidence.Low)]
    [InlineData(false, "Unrelated", "Nobody", MatchConfidence.NoMatch)]
    public void Verify_RatesEachMatchingStrategy(bool byProductCode, string productName, string company, MatchConfidence expected)
    {
        using var entry = new InstalledEntry("Verify Test App", "Contoso Labs");
        var result = new InstalledApplicationVerifier().VerifyInstallation(new ExeAnalysisResult
        {
            ProductName = productName,
            Company = company,
            MsiProductCode = byProductCode ? entry.ProductCode : null
        });

        Assert.Equal(expected, result.MatchConfidence);
        // IsInstalled is expected to be true for any confidence above NoMatch.
        Assert.Equal(expected != MatchConfidence.NoMatch, result.IsInstalled);
    }
}
