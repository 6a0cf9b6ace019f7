/*
 * Builds a social-menu tab that lists received friend requests and then sent ones, each section
 * under its own header, inside a scrollable content holder. Show, or an update from
 * FriendRequestManager, snapshots the manager's lists, clones one row per request and then runs a
 * short open animation. OnDisable and every update clear the holder first, so rows are never
 * duplicated. The manager event stays subscribed from Awake to OnDestroy, so updates that arrive
 * while the menu is inactive are ignored and the next Show rebuilds from fresh data.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld
{
    public class FriendRequestsMenu : SocialMenuContent
    {
        [SerializeField] private FriendRequestPlayerItem m_FriendPlayerItemToCopy = null;
        [SerializeField] private Transform m_ContentHolder = null;
        [SerializeField] private UnityEngine.UI.Text m_NoInvitedFriends = null;
        [SerializeField] private GameObject m_ReceivedRequestLine = null;
        [SerializeField] private GameObject m_SentRequestLine = null;
        [SerializeField] private ScrollRectEx m_ScrollRectEx = null;
        /// <summary>
        /// Target height for the scroll view. PrepareForAnimation collapses the view to 0 and
        /// Animate grows it back to this value.
        /// </summary>
        private int m_ScrollRectExHeight = 700;
        private List<FriendRequestItem> m_FriendRequests = new List<FriendRequestItem>();
        private List<FriendRequestItem> m_SentRequests = new List<FriendRequestItem>();

        /// <summary>
        /// Total rows built, received plus sent. It decides whether the empty-state text is shown
        /// and feeds the scroll position calculation.
        /// </summary>
        private int m_RequestCount;
        /// <summary>
        /// Header instances, created the first time they are needed and reused for the rest of one
        /// build.
        /// </summary>
        private GameObject m_ReceivedLine;
        private GameObject m_SentLine;

        #region menu setup
        private void Awake()
        {
            FriendRequestManager.OnFriendRequestsUpdated += OnFriendRequestsUpdated;
        }

        private void OnDestroy()
        {
            FriendRequestManager.OnFriendRequestsUpdated -= OnFriendRequestsUpdated;
        }
        #endregion

        #region event listeners
        /// <summary>
        /// Rebuilds from scratch. Without clearing first, new rows and headers would be added next
        /// to the old ones rather than replacing them.
        /// </summary>
        private void OnFriendRequestsUpdated()
        {
            if (!gameObject.activeInHierarchy) return;

            if (m_FriendRequests != null && m_SentRequests != null)
            {
                ClearMenu();
                CreateFriendRequests();
            }
        }
        #endregion

        public override void Show(params object[] args)
        {
            CreateFriendRequests();
        }

        private void CreateFriendRequests()
        {
            // Copies the manager's list so the loop below works on a fixed snapshot, even if the
            // manager's list changes later.
            m_FriendRequests = new List<FriendRequestItem>(FriendRequestManager.Instance.FriendRequestsList);

            if (m_FriendRequests.Count > 0)
            {
                // The header is added before the rows so it appears above them. With no received
                // requests, an existing header is hidden rather than destroyed.
                if (m_ReceivedLine == null)
                {
                    GameObject line = Instantiate(m_ReceivedRequestLine, Vector3.zero, Quaternion.identity);
                    line.transform.SetParent(m_ContentHolder, false);
                    m_ReceivedLine = line;
                }
                m_ReceivedLine.SetActive(true);
            }
            else if (m_ReceivedLine != null)
            {
                m_ReceivedLine.SetActive(false);
            }

            for (int i = 0; i < m_FriendRequests.Count; i++)
            {
                FriendRequestPlayerItem playerItem = Instantiate(m_FriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
                // Passing false keeps the prefab's local layout values under the holder instead of
                // preserving the clone's world position.
                playerItem.transform.SetParent(m_ContentHolder, false);

                // Only the last row of the section gets true as the third argument. With 3
                // requests, index 2 does, and indices 0 and 1 use the two-argument call. The
                // second argument is false for received rows and true for sent ones.
                if (i == m_FriendRequests.Count - 1)
                {
                    playerItem.Init(m_FriendRequests[i],false, true);
                }
                else
                {
                    playerItem.Init(m_FriendRequests[i], false);
                }
            }

            m_SentRequests = new List<FriendRequestItem>(FriendRequestManager.Instance.SentRequestsList);

            if (m_SentRequests.Count > 0)
            {
                if (m_SentLine == null)
                {
                    GameObject line = Instantiate(m_SentRequestLine, Vector3.zero, Quaternion.identity);
                    line.transform.SetParent(m_ContentHolder, false);
                    m_SentLine = line;
                }
                m_SentLine.SetActive(true);
            }
            else if(m_SentLine != null)
            {
                m_SentLine.SetActive(false);
            }

            for (int i = 0; i < m_SentRequests.Count; i++)
            {
                FriendRequestPlayerItem playerItem = Instantiate(m_FriendPlayerItemToCopy, Vector3.zero, Quaternion.identity);
                playerItem.transform.SetParent(m_ContentHolder, false);

                if (i == m_SentRequests.Count - 1)
                {
                    playerItem.Init(m_SentRequests[i], true, true);
                }
                else
                {
                    playerItem.Init(m_SentRequests[i], true);
                }
            }

            // For example, 2 received and 1 sent give 3, which hides the empty-state text and
            // animates the list open.
            m_RequestCount = m_FriendRequests.Count + m_SentRequests.Count;

            float safeYValue = SafeAreaManager.Instance.SafeArea.y / 2;
            
            if (m_RequestCount >= 1)
            {
                m_NoInvitedFriends.gameObject.SetActive(false);
            }
            else
            {
                m_NoInvitedFriends.gameObject.SetActive(true);
            }

            PrepareForAnimation();
            StartCoroutine(Animate(m_RequestCount >= 1));
        }

        private void OnDisable()
        {
            ClearMenu();
        }

        private void ClearMenu()
        {
            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay fixed while this loop runs and every child is reached.
            for (int i = 0; i < m_ContentHolder.childCount; i++)
            {
                Destroy(m_ContentHolder.GetChild(i).gameObject);
            }
            StopCoroutine(Animate(m_RequestCount >= 1));
            m_FriendRequests.Clear();
            m_SentRequests.Clear();
            KillTweens();
            // The headers were among the destroyed children, so these references are dropped to
            // force new ones on the next build.
            m_SentLine = null;
            m_ReceivedLine = null;
        }

        public void OnClickMoreInfo()
        {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("REQUIREMENTS"), LanguageManager.GetText("REQUIREMENTS_INFO"));
        }

        #region animation
        private void KillTweens()
        {
            m_NoInvitedFriends.transform.DOKill();
            m_ScrollRectEx.transform.DOKill();
        }

        private void PrepareForAnimation()
        {
            m_NoInvitedFriends.transform.localScale = Vector3.zero;
            // Collapses the scroll view to zero height at a width of 1004 so Animate can grow it.
            // The empty-state text starts at scale zero for the same reason.
            m_ScrollRectEx.GetComponent<RectTransform>().sizeDelta = new Vector2(1004, 0);
        }

        private IEnumerator Animate(bool hasFriends)
        {
            ScrollToPos(0);

            // After the 0.1 second delay, either the empty text pops to full scale with an elastic
            // ease or the list grows to full height, both over 0.5 seconds.
            yield return new WaitForSeconds(0.1f);

            if (!hasFriends)
            {
                m_NoInvitedFriends.transform.DOScale(1, 0.5f).SetEase(Ease.OutElastic);
            }
            else
            {
                m_ScrollRectEx.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1004, m_ScrollRectExHeight), 0.5f); 
            }
        }

        private void ScrollToPos(int index)
        {
            // Maps index 1 to 1 (top) and index m_RequestCount to 0 (bottom). With 3 rows, index 2
            // gives 1 - 1/2 = 0.5. With one row or none the position is left alone, which also
            // avoids dividing by zero. Velocity is cleared either way to stop any scroll momentum.
            if(m_RequestCount > 1)
            {
                m_ScrollRectEx.verticalNormalizedPosition = 1 - (float)(index - 1) / (float)(m_RequestCount - 1);
            }
            m_ScrollRectEx.velocity = Vector2.zero;
        }
        #endregion
    }
}
