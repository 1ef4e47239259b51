/*
 * Shows each order car's orders text and, each fixed step, checks undelivered order cars through
 * SetupMasterScript.CheckDelivered, ending the game once none is left undelivered; it also toggles
 * the map and pause. SetOrders must run first to find both master scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OrdersScript : MonoBehaviour
{
    public List<TMP_Text> Orders;
    public GameObject OrderHardPanel;
    GameMasterScript GMS;
    SetupMasterScript SMS;

    public GameObject Map;
    public Button MapButton;
    public Button PauseButton;

    private Color Normal = new Color(1.0f, 1.0f, 1.0f, 0.33f);
    private Color Paused = new Color(1.0f, 0.3f, 0.3f, 1.0f);

    public void SetOrders()
    {
        GMS = FindObjectOfType<GameMasterScript>();
        SMS = FindObjectOfType<SetupMasterScript>();

        for (int i = 0; i < Global.nOrderCars; i++)
        {
            Orders[i].text = Global.Cars[i].Orders;
        }

        // The extra panel appears only with more than three order cars.
        if (Global.nOrderCars > 3)
        {
            OrderHardPanel.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        if (Global.DoNotRun)
        {
            return;
        }

        bool AnyUndelivered = false;
        for (int i = 0; i < Global.nOrderCars; i++)
        {
            if (Global.Cars[i].Delivered == false)
            {
                AnyUndelivered = true;

                // A car must pass the check on more than 50 consecutive fixed steps, 51 steps or
                // about one second at 0.02 s, before it counts as delivered; one failed step
                // resets its count.
                if (SMS.CheckDelivered(i))
                {
                    Global.Cars[i].DeliveryCount += 1;
                    if (Global.Cars[i].DeliveryCount > 50)
                    {
                        Global.Cars[i].Delivered = true;
                        Orders[i].text = string.Empty;
                        Global.Cars[i].DeliveryCount = 0;
                    }
                }
                else
                {
                    Global.Cars[i].DeliveryCount = 0;
                }
            }
        }
        // With no undelivered car left, including when nOrderCars is zero, the game ends as FUN in
        // free roam and TIMED otherwise.
        if (AnyUndelivered == false)
        {
            if (Global.GameType == Global.enumGameType.FREE_ROAM)
            {
                GMS.EndGame(GameMasterScript.enumEndGameReason.FUN);
            }
            else
            {
                GMS.EndGame(GameMasterScript.enumEndGameReason.TIMED);
            }
        }
    }

    public void ToggleMap()
    {
        if (Map.activeSelf)
        {
            Map.SetActive(false);
        }
        else
        {
            Map.SetActive(true);
        }
    }

    public void TogglePause()
    {
        // A time scale of zero also stops FixedUpdate, so delivery checks pause too.
        if (Time.timeScale == 0.0f)
        {
            Time.timeScale = 1.0f;
            PauseButton.image.color = Normal;
        }
        else
        {
            Time.timeScale = 0.0f;
            PauseButton.image.color = Paused;
        }
    }
}
