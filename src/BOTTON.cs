/*
 * Menu button handlers: quitting, freezing and resuming time through Time.timeScale, and a swap
 * that hides obj and shows obj2, reached by Escape or repeated EasterEgg calls.
 */
using UnityEngine;

public class BOTTON : MonoBehaviour
{
    public GameObject obj;
    public GameObject obj2;


    /// <summary>
    /// Sets what Escape does: 1 quits, 2 runs objon, any other value does nothing.
    /// </summary>
    public short Escape;
    public int Easter;

    public void EasterEgg()
    {
        Easter += 1;
        // The swap first runs on the sixth call and again on every later one, since the counter is
        // never reset.
        if(Easter > 5)
        {
            objon();
        }
    }
    public void objon()
    {
        obj.SetActive(false);
        obj2.SetActive(true);
    }
    public void QUIT()
    {
        Application.Quit();
    }

    public void pause()
    {
        Time.timeScale = 0.0f;
    }

    public void restart()
    {
        Time.timeScale = 1.0f;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (Escape)
            {
                case 1:
                    QUIT();
                    break;
                case 2:
                    objon();
                    break;
            }
        }


    }
}
