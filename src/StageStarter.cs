using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The adventure map's menu (PVE): shows the stage that a map slot hands it, with its stars.
/// </summary>
public class StageStarter : MenuHolder
{
    public static StageStarter instance;

    public GameObject stagePanel;
    public Text stageName;
    public Text stageStars;

    void Awake()
    {
        instance = this;
    }

    public void DisplayStage(StageInfo stage)
    {
        stagePanel.SetActive(true);
        stageName.text = stage.Name;
        stageStars.text = stage.stars.current + "/" + stage.stars.total;
    }

    protected override void OnEnter()
    {
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
        stagePanel.SetActive(false);
    }
}
