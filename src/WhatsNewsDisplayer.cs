/*
 * Shows the news list as swipeable images. Start builds one faded image per news entry, creates
 * countdown timers for entries with an end date, and wires up the fader and the swipe detector,
 * after which the displayed index drives the description and the time-left text. With no news it
 * hides itself and raises Closed at once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class WhatsNewsDisplayer : MonoBehaviour
{
    #region Tools
    [Header("Tools")]
    public ImageFader imageFader;
    public SwipeDetector swipeDetector;
    public Animator whatsNewsAnimator;
    #endregion

    #region News
    [Header("News")]
    public ImageFaderChild imageFaderPrefab;
    public Text description;
    public Text timeLeft;
    public Toggle dontShowToggle;
    #endregion

    public event Action Closed;

    /// <summary>
    /// Keyed by news index; only entries with a real end date have a timer.
    /// </summary>
    private Dictionary<int, BKTimer> newsTimer;

    // Use this for initialization
    void Start()
    {
        if (GameManager.instance.whatsNews.list != null && GameManager.instance.whatsNews.list.Count > 0)
        {
            for (int i = 0; i < GameManager.instance.whatsNews.list.Count; ++i)
            {
                ImageFaderChild tmp;
                // The first news entry reuses the scene's template child; the others are clones
                // placed under the same parent at the same position.
                if (i == 0)
                {
                    tmp = imageFaderPrefab;
                }
                else
                {
                    
                    tmp = Instantiate(imageFaderPrefab);
                    tmp.transform.SetParent(imageFaderPrefab.transform.parent);
                    tmp.transform.localScale = Vector2.one;
                    tmp.transform.position = imageFaderPrefab.transform.position;
                    // Moved first among its siblings, so it renders beneath the children added
                    // before it.
                    tmp.transform.SetAsFirstSibling();
                }
                tmp.fadedImage.sprite = SpriteTools.CreateSprite(GameManager.instance.whatsNews.list[i].texture);
            }
            imageFader.RefreshChilds();

            newsTimer = new Dictionary<int, BKTimer>();

            for (int i = 0; i < GameManager.instance.whatsNews.list.Count; ++i)
            {
                // End dates up to 1 January 2000 count as none, so that news entry shows no
                // countdown.
                if (GameManager.instance.whatsNews.list[i].endDate.CompareTo(new DateTime(2000, 1, 1)) > 0)
                {
                    // Timer names follow the index, for example "WhatsNews2" for the third entry.
                    newsTimer.Add(i, BKTimerManager.CreateTimer("WhatsNews" + i, GameManager.instance.whatsNews.list[i].endDate));
                }
            }

            imageFader.ImageDisplayed += new Action<int>(imageFader_ImageDisplayed);

            // Called once directly so the first description shows before the fader reports any
            // change.
            imageFader_ImageDisplayed(0);

            swipeDetector.SetSwipeRect(imageFader.content);
            swipeDetector.SwipedRight += new Action(imageFader.Previous);
            swipeDetector.SwipedLeft += new Action(imageFader.Next);
        }
        else
        {
            // While inactive the object gets no Update calls, so the never-built newsTimer is not
            // read.
            gameObject.SetActive(false);
            NewsClosed();
        }
    }

    private void imageFader_ImageDisplayed(int index)
    {
        description.text = GameManager.instance.whatsNews.list[index].description;
        if (newsTimer.ContainsKey(index))
        {
            timeLeft.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            timeLeft.transform.parent.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (newsTimer.ContainsKey(imageFader.DisplayedIndex))
        {
            timeLeft.text = Extension.FormatDDHHMM(newsTimer[imageFader.DisplayedIndex].TimeLeft);
        }
    }

    public void Close()
    {
        if (dontShowToggle.isOn)
        {
            GameManager.instance.whatsNews.DontShowAgainToday();
        }

        // Only starts the hide animation; the Closed event itself is raised by NewsClosed.
        whatsNewsAnimator.SetTrigger("Hide");
    }

    public void NewsClosed()
    {
        if (Closed != null)
        {
            Closed();
        }
    }
}
