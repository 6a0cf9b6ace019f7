using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The World Top-10 ladder: one NotoriousBar per rival plus the player's own row, placed between
/// the rivals above and below them. Opened with (true) after a won rival match to play the
/// player's laurel, and with (false, player) from a rival that cannot be challenged yet.
/// </summary>
public class NotoriousMenu : BaseMenu
{
    public NotoriousBar notoriousBarToCopy;
    public Transform contentHolder;

    private readonly List<NotoriousBar> _bars = new List<NotoriousBar>();

    public override void Show(params object[] args)
    {
        base.Show(args);

        notoriousBarToCopy.gameObject.SetActive(false);
        UpdateInfo();

        bool animateUser = args.Length > 0 && args[0] is bool && (bool)args[0];
        if (animateUser)
        {
            _bars[NotoriousList.Instance.UserNotoriousPosition].AnimateLaurel();
        }
    }

    /// <summary>
    /// Row i (0-based) is placement i + 1: the rivals above the player keep their index, the
    /// player takes the row at UserNotoriousPosition and the rivals below move down one.
    /// </summary>
    private void UpdateInfo()
    {
        NotoriousList list = NotoriousList.Instance;
        List<NotoriousPlayer> players = list.GetList();
        int rowCount = players.Count + 1;
        int userRow = Mathf.Min(list.UserNotoriousPosition, players.Count);

        while (_bars.Count < rowCount)
        {
            NotoriousBar bar = Instantiate(notoriousBarToCopy, Vector3.zero, Quaternion.identity);
            bar.transform.SetParent(contentHolder, false);
            _bars.Add(bar);
        }

        NotoriousPlayer playerAbove = list.GetPlayerAboveUser();
        bool inWorld = SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE;

        for (int row = 0; row < rowCount; row++)
        {
            NotoriousBar bar = _bars[row];
            bar.isLastInList = row == rowCount - 1;

            if (row == userRow)
            {
                bar.UpdateInfo(row + 1, -1, PlayerManager.Instance.UserAvatar, LanguageManager.GetText("YOU"));
                continue;
            }

            int index = row < userRow ? row : row - 1;
            NotoriousPlayer player = players[index];
            bar.UpdateInfo(list.GetCurrentNotoriousPlayerPlacement(index) + 1, index, player.avatar, player.playerName);

            // Only the next rival up can be challenged, once its requirement is met, and only on the
            // world map, where its spot is (the ladder also opens after a won match at the table).
            bar.ShowChallengeButton(inWorld && player == playerAbove && list.GetPlayerState(player) == NotoriousPlayerState.AVAILABLE);
        }
    }
}
