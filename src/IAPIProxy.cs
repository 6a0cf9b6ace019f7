using System.Collections.Generic;

/// <summary>
/// A connector to one outside service. APIManager creates each registered connector by its type
/// name, starts it, and hands it every reported action listed in its interestedActions.
/// </summary>
public interface IAPIProxy
{
    int instanceId { get; set; }

    List<string> interestedActions { get; }

    void Start();

    void ReportAction(string actionName, BuildPlatform platform, params object[] args);
}
