/*
 * Serializable player progress record; a new record starts with 20000 classic money.
 */
using Newtonsoft.Json;
using System;



[Serializable]

public class UserData {

    public safeFloat ClassicTotalScore;
    public safeFloat ClassicMoney;
    public safeFloat KnockoutXp;

    public ClassicHighScore OneWay;
    public ClassicHighScore Twoway;
    public ClassicHighScore TimeTrial;

    public UserData() {
        this.ClassicMoney= (safeFloat)20000;

    }

}
