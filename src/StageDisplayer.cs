/*
 * Draws one stage's map slot from its star count and unlocks it when the stage is playable.
 * Clicking it asks StageStarter to show that stage.
 */
using UnityEngine;
using Utils;
using UnityEngine.UI;

public class StageDisplayer : MonoBehaviour {

    [Header("Info")]
    public MapSetting stageSettings;

    [Header("Map UI")]
    public Sprite undoneSlot;
    public Sprite doneSlot;
    public Image[] stars;
    public Button slot;

    [InspectorButton("UpdateMapInfo")]
    [Space]
    public bool updateMapInfo;

    void Start() {
        UpdateMapInfo();
    }

    private void UpdateMapInfo() {
        if (stageSettings.type == PVE.MapType.Stage) {
            if (stars != null && stars.Length > 0) {
                int nbrStars = stageSettings.stage.stars.current;
                for (int i = 0; i < stars.Length; i++) {
                    // Stars up to the earned count are white and the rest dark and translucent,
                    // e.g. 2 earned with 3 images lights the first two.
                    stars[i].color = (i + 1 <= nbrStars) ? Color.white : new Color(0f, 0f, 0f, 0.6f);
                }
            }

            if (slot != null) {
                StageInfo prevStage = stageSettings.GetPreviousStage(stageSettings.stage);
                // A stage with stars shows as done. An unplayed stage is playable when it is the
                // first child of its parent or when the previous stage has at least one star.
                if (stageSettings.stage.stars.current > 0) {
                    slot.image.sprite = doneSlot;
                }
                else {
                    slot.image.sprite = undoneSlot;
                    if (stageSettings.stage.parent.childs[0].id == stageSettings.stage.id || (prevStage != null && prevStage.stars.current > 0)) {
                        slot.interactable = true;
                    }
                    else {
                        slot.interactable = false;
                    }
                }
            }
        }
    }

    public void OnClick() {
        if (stageSettings.type == PVE.MapType.Stage) {
            StageStarter.instance.DisplayStage(stageSettings.stage);
        }
    }
}
