using System.Text.Json.Serialization;

namespace DeployForge.Models.GraphApi;

/// <summary>
/// Detection rule type per Microsoft Graph API
/// </summary>
public enum GraphDetectionRuleType
{
    /// <summary>
    /// ProductCode-based detection.
    /// </summary>
    [JsonPropertyName("msi")]
    Msi,

    /// <summary>
    /// File detection.
    /// </summary>
    [JsonPropertyName("file")]
    File,

    /// <summary>
    /// Registry detection.
    /// </summary>
    [JsonPropertyName("registry")]
    Registry,

    /// <summary>
    /// Custom detection script.
    /// </summary>
    [JsonPropertyName("script")]
    Script
}
