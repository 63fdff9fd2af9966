/*
 * Saves which on-screen joystick is in use and connects the chosen one to the scene's movement and
 * camera scripts. Awake loads the flag from a JSON file and shows either FixedJoystick or
 * FloatingJoystick. It gives that object's Joystick to the PlayerCtrl on the object named Player,
 * and gives CamJoystick's Joystick to the CamCtrl on CamRotation. JoystickChange swaps the visible
 * joystick, saves the flag and updates PlayerCtrl at once. The flag is static, so all instances
 * share it and scene reloads keep it.
 */
using UnityEngine;
using System.IO;
using System;

public class JoystickSave : MonoBehaviour
{

    [Serializable]
    public class JoystickData
    {
        public bool JoystickRock;
    }

    /// <summary>
    /// True selects the fixed joystick, false the floating one.
    /// </summary>
    public static bool JoystickRock = true;

    public GameObject FixedJoystick;
    public GameObject FloatingJoystick;
    public GameObject JumpButton;
    public GameObject CamJoystick;
    public GameObject SwitchCam;

    private PlayerCtrl playerCtrl;
    private CamCtrl camCtrl;
    public void JoystickChange()
    {
        if (JoystickRock)
        {
            FixedJoystick.SetActive(false);
            FloatingJoystick.SetActive(true);
            JoystickRock = false;
            SaveData();
            playerCtrl.joystick = FloatingJoystick.GetComponent<Joystick>();
        }
        else
        {
            FixedJoystick.SetActive(true);
            FloatingJoystick.SetActive(false);
            JoystickRock = true;
            SaveData();
            playerCtrl.joystick = FixedJoystick.GetComponent<Joystick>();
        }
    }

    private void Awake()
    {
        // A missing or unreadable file falls back to the fixed joystick and writes that choice
        // out.
        try
        {
            LoadData();
        }
        catch (Exception)
        {
            JoystickRock = true;
            SaveData();
        }

        // Awake runs before any Start or Update in the loaded scene, so PlayerCtrl.joystick is set
        // before PlayerCtrl.Update reads its inputVector.
        playerCtrl = GameObject.Find("Player").GetComponent<PlayerCtrl>();
        

        if (JoystickRock)
        {
            FixedJoystick.SetActive(true);
            FloatingJoystick.SetActive(false);
            playerCtrl.joystick = FixedJoystick.GetComponent<Joystick>();
        }
        else
        {
            FixedJoystick.SetActive(false);
            FloatingJoystick.SetActive(true);
            playerCtrl.joystick = FloatingJoystick.GetComponent<Joystick>();
        }
        SaveData();

        camCtrl = GameObject.Find("CamRotation").GetComponent<CamCtrl>();
        camCtrl.camJoystick = CamJoystick.GetComponent<Joystick>();
        
    }

    public void SaveData()
    {
        JoystickData data = new JoystickData();
        data.JoystickRock = JoystickRock;

        File.WriteAllText(Application.persistentDataPath + "/JoyStickInfo.dat", JsonUtility.ToJson(data));
    }

    public void LoadData()
    {
        string json = File.ReadAllText(Application.persistentDataPath + "/JoyStickInfo.dat");
        // An empty file leaves JoystickRock at its current value; Awake writes the file afterwards
        // anyway.
        if (!string.IsNullOrEmpty(json))
        {
            JoystickData data = JsonUtility.FromJson<JoystickData>(json);
            JoystickRock = data.JoystickRock;
        }
    }

}
