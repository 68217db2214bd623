using System;
using System.Globalization;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shows the daily prompt when no play date is saved or the saved date falls on an earlier calendar
/// day.
/// </summary>
public class DailyReward : MonoBehaviour
{
    public GameObject DailyRewardMessage;
    public Transform Icon;


    // Start is called before the first frame update
    void Start()
    {
        
        DailyRewardMessage.SetActive(false);
        CheckDate();
    }
    public void CheckDate()
    {
        string lastDate = Service.instance.data.lastPlayedDate;
        // Written and read with the invariant culture, so a change of device language keeps it
        // readable; a date saved in another form counts as an earlier day. Only the local date
        // part is compared.
        if (lastDate == string.Empty || !DateTime.TryParse(lastDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime savedDate))
        {
            ShowRewardUI(); return;
        }
        DateTime savedDay = savedDate.Date;
        DateTime currentDay = DateTime.Now.Date;

        if (savedDay != currentDay)
        {
            ShowRewardUI();
        }
    }
    public void ShowRewardUI()
    {
        DailyRewardMessage.SetActive(true);
        float timing = 5f;
        // Both loops run forever until their tweens are killed.
        Icon.DOLocalRotate(new Vector3(0, 0, 360), timing, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.OutQuart);
        Icon.DOPunchScale(new Vector3(.3f, .3f, .3f), timing/2, 0, 1).SetLoops(-1).SetEase(Ease.OutQuart);
   
    }

    public void GetReward()
    {
        MenuController.data.OpenPanel("roulette");
        // The day counts as claimed as soon as the wheel opens.
        Service.instance.data.lastPlayedDate = Convert.ToString(DateTime.Now, CultureInfo.InvariantCulture);
    }
}
