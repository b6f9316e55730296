/*
 * Gates skill-point upgrades by level. For point counts 2, 5, 7 and 10 it returns true and shows a
 * localized notice with the required level until the level reaches 3, 5, 10 or 18. Any other
 * count, or a high enough level, returns false.
 */
using System;
using UnityEngine;

public static class LimitSkillPointsOnLevelTable
{
    private const string idMessage = "idSkillpointsLevelLimit";

    public static bool CheckLevel(int skillPoint)
    {
        // The level compared is one above CurrentLvl: with CurrentLvl 2 the value is 3, so count 2
        // is allowed.
        var level = AchievementsManager.CurrentLvl + 1;

        if (skillPoint == 2)
        {
            if (level >= 3)
                return false;

            ShowUIMessage(3);
            return true;
        }
        
        if (skillPoint == 5)
        {
            if (level >= 5)
                return false;

            ShowUIMessage(5);
            return true;
        }

        if (skillPoint == 7)
        {
            if (level >= 10)
                return false;

            ShowUIMessage(10);
            return true;
        }


        if (skillPoint == 10)
        {
            if (level >= 18)
                return false;

            ShowUIMessage(18);
            return true;
        }

        return false;
    }



    private static void ShowUIMessage(int level)
    {
        var msg = XLocalization.Get(idMessage);
        var message = msg.Replace("X", level.ToString());

        UINotification.ShowNotification(null, message, 3f, true, null, UINotificationParameters.TopSmall);
    }
}
