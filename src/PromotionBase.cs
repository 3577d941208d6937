/*
 * Abstract promotion contract: subclasses report liveness and remaining time, schedule a
 * notification and supply a Soomla id; purchase handling defaults to doing nothing.
 */
using System;
using UnityEngine;
using Soomla;

public abstract class PromotionBase
{
    protected struct NotifData
    {
        public  int id;
        
        public  string title;
        public  string content;
        public  string tag;
    }
    
    public abstract bool IsAlive();

    public virtual void OnMarketPurchase(string SoomlaId){}

    public abstract TimeSpan GetRemainingTime();

    public abstract void ScheduleNotif();

    public abstract string GetSoomlaId();
}
