/*
 * Each frame, derives a sign that flips once for the down view and once more under anti-gravity.
 * While the player is active in the up or down view, it compares the height with 50 times that
 * sign.
 */
using UnityEngine;

public class FallDeath : MonoBehaviour 
{
    PlayerCtrl playerCtrl;

    void Start()
    {
        playerCtrl = GetComponent<PlayerCtrl>();
    }

    void Update()
    {
        int calibration = 1;
        // Example: the down view with anti-gravity flips twice, giving 1, so the compared height
        // is 50.
        calibration *= (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down) ? -1 : 1; 
        calibration *= (CamCtrl.AntiGravity) ? -1 : 1; 
        
        if(playerCtrl.isActive)
        {
            if(CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down)
            {
                if(transform.position.y < 50 * calibration)
                {   
                }   
            }       
        }
    }
}
