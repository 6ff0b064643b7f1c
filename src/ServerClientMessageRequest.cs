using UnityEngine;

/// <summary>
/// On entering the main menu, asks the server for its message to the players. A message newer than
/// the one kept replaces it; then the kept message is shown if its show mode says so (also when
/// the server could not be reached).
/// </summary>
public class ServerClientMessageRequest : ServerRequest
{
    public enum EClientMessageShowMode
    {
        Inactive,
        OnEveryOccasion,
        OnlyOnce,
        OnceADay
    }

    void Start()
    {
        SendRequestFirstTime();
    }

    protected override string GetRequestUrl()
    {
        return "message";
    }

    /// <summary>
    /// The answer, a line each: version, show mode, header, then the message itself.
    /// </summary>
    protected override void ReadAnswer(string answer)
    {
        string[] lines = answer.Split(new char[] { '\n' }, 4);
        int version = int.Parse(lines[0]);
        if (version <= ClientMessageManager.GetCurrentClientMessageVersion())
        {
            return;
        }

        EClientMessageShowMode mode = (EClientMessageShowMode)System.Enum.Parse(typeof(EClientMessageShowMode), lines[1].Trim());
        ClientMessageManager.SetNewMessage(version, lines[3].TrimEnd(), lines[2].Trim(), mode);
    }

    protected override void OnRequestFinished()
    {
        ClientMessageManager.Singleton.ShowClientMessageIfNeeded();
    }
}
