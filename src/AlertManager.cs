/*
 * Schedules and cancels local push notifications around app pause and resume. setHpAlert registers
 * each push from the data asset whose fire time is still ahead with the local push manager, then
 * stores their ids, joined by colons, in PlayerPrefs under SET_PUSHES. clearAlert reads that key
 * back, cancels each id and deletes the key, so it cancels only what the last setHpAlert recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlertManager
{
    public static void setHpAlert()
    {

        UserInfo user = AppManager.Instance.GetUserInfo();
        
        if (null == user)
        {
            return;
        }
        
        // PUSH defaults to 1, so pushes are scheduled unless the stored setting is something other
        // than 1.
        if (PlayerPrefs.GetInt("PUSH",1) != 1)
        {
            return;
        }
        
        List<string> regists = new List<string>();
        List<LocalPushInfo> pushes = LocalPushDataAsset.GetPushes();

        if (null != pushes)
        {
            foreach(LocalPushInfo push in pushes)
            {
                DateTime dt = push.FireDateTime();
                // Pushes whose time has passed are skipped, and their ids are not recorded.
                if(DateTime.Now < dt)
                {
                    csLocalPushManager.SetLocalPush(push.title, push.message, Six.csTimeChecker.ConvertDateTimeToStr(dt), push.id, push.message);
                    regists.Add(push.id.ToString());
                }
            }
        }
        else
        {
			Debug.Log("Local push : pushes is null");
        }

        // With nothing registered, the key is removed rather than stored empty. Example: ids 3 and
        // 7 store "3:7".
        if (0 < regists.Count)
        {
            PlayerPrefs.SetString ("SET_PUSHES", String.Join (":", regists.ToArray ()));
        }
        else
        {
            PlayerPrefs.DeleteKey ("SET_PUSHES");
        }        
    }

    public static void clearAlert()
    {
        //ローカルプッシュの解除
        string ids = PlayerPrefs.GetString ("SET_PUSHES", String.Empty);
        
        if (!String.IsNullOrEmpty (ids))
        {
            List<string> split_ids = new List<string>(ids.Split(':'));
            if (null != split_ids && 0 < split_ids.Count)
            {
                foreach(string id in split_ids)
                {
                    // Empty pieces, as from "3::7", are skipped before conversion.
                    if (!String.IsNullOrEmpty(id))
                    {
                        csLocalPushManager.ClearLocalPush (csAssistFunc.ToInt(id));
                    }
                }
            }
            // Deleting after cancelling makes a second resume do nothing.
            PlayerPrefs.DeleteKey ("SET_PUSHES");
        }
    }
}
