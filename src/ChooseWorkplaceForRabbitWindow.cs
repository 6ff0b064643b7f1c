/*
 * Window for picking a rabbit's workplace; closing it ends the tower manager's choose-work mode,
 * and it closes itself when the tower slider moves to the commercial or rocket place.
 */
using UnityEngine;

public class ChooseWorkplaceForRabbitWindow : UIWindow, TowerSlider.TowerChangerListener {
    
    public ChooseWorkplaceForRabbitWindow() {}

    private void Start() {
        TowerSlider.Singleton.AddToTowerChangerListener(this);
    }

    public override void OnCloseClicked() {
        TowerManager.Singleton.OnCloseChooseWorkForRabbitMode();

        base.OnCloseClicked();
    }

    public void TowerWasChanged(TowerSlider.SliderPlace targetTpe) {
        if (targetTpe == TowerSlider.SliderPlace.Commercial || targetTpe == TowerSlider.SliderPlace.Rocket) {
            OnCloseClicked();
        }
    }
}
