/*
 * Shows a player card with avatar, nickname, clan, trophies and an optional XP bar, filled either
 * from real data or with shuffling placeholder values. SetRandom starts a mode in which Update
 * replaces every field with random values every 0.25 s. SetData stops that mode and writes the
 * real profile.
 */
using UnityEngine;

public class OpponentCard : MonoBehaviour
{
    public UITexture avatarTexture;
    public UILabel NicknameLabel;
    [Space]
    public UITexture clanFlag;
    public UILabel clanLabel;
    public UILabel trophyLabel;

    [Space]
    public ExperienceBar XpBar;

    bool random;
    /// <summary>
    /// Pool of display names picked from at random while the card is in random mode.
    /// </summary>
    static public string[] RandomNames = new string[]{
"AliTheGreat",
"Sina",
"Hamid",
"Kamran",
"Racer_42",
"Ahmadf",
"Drifter(Master)",
"Mahnaz",
"Rozhin",
"Sara",
"Afshin",
"Amir",
"Hossein",
"Shahin",
"RoadKing",
"Ehsan",
"Jigar",
"Tractor",
"Taj",
"Ghasem",
"Mahsa",
"Saba",
"Negin",
"Nitro_Queen",
"Manchester",
"Barcelona",
"Wolf",
"Stark",
"Winter",
"John Snow",
"DJavad",
"Justin",
"Selena",
"Akbar-20",
"Leila",
"Haji",
"Parsa_75",
"Mehrnoosh_96",
"Niloufar_92",
"Kiarash_20",
"Mehran1989",
"Saman_khafan",
"fatiiiii",
"Maryam",
"Arash_fast",
"Ahvazi",
"Black Phantom",
"Dark Man",
"ferrari",
"__SHAKH__",
"Lanister",
"**KING**",
"Prince",
"Foo",
"DRIVER",
"King_Of_Roads",
"THe_Winner",
"UnderTaker",
"Aria_93",
"Mohsen74",
"Arash81",
"R20",
"NEVERMIND",
"detective",
"Conquerer",
"Fire",
"Fastest",
"Kazem-12",
"Gonde",
"JenabKhan",
"Rambod_:)",
"adel_87",
"☆Star Driver☆"
};

    const float waitTime = 0.25f; 
    float remainingTime;

    void Update()
    {
        if (random)
        {
            // Unscaled time keeps the shuffle running even when Time.timeScale is 0.
            remainingTime -= Time.unscaledDeltaTime;
            if (remainingTime < 0)
            {
                remainingTime = waitTime;
                avatarTexture.mainTexture = AvatarDB.Instance.GetRandomAvatar();
                NicknameLabel.text = RandomNames[Random.Range(0, RandomNames.Length)];

                clanFlag.mainTexture = ClanFlagDB.Instance.GetRandomAvatar();
                // The int overload of Random.Range excludes its upper bound, so trophies run from
                // 50 to 29999 and the XP level below from 1 to 10.
                trophyLabel.text = Random.Range(50, 30000).ToString();

                if (XpBar != null)
                {
                    XpBar.SetDataWithoutAnimation(Random.Range(1, 11), 10);
                }
            }
        }
    }

    public void SetRandom(bool p_random = true)
    {
        if (!p_random)
        {
            random = false;
            return;
        }
        random = true;
        // Zero makes the first refresh happen on the next frame with any elapsed time instead of
        // after a 0.25 s wait. The flag stays hidden during shuffling although Update keeps
        // changing its texture; only SetData with a flag of 0 or more shows it again.
        remainingTime = 0;
        clanFlag.enabled = false;
    }

    public void SetData(string nickname, int avatarId, int level, int xp, string clanName, int flag, int trophy)
    {
        random = false;
        avatarTexture.mainTexture = AvatarDB.Instance.GetAvatar(avatarId);
        NicknameLabel.text = nickname;

        if (XpBar != null)
        {
            XpBar.SetDataWithoutAnimation(level, xp);
        }

        clanLabel.text = clanName;
        // A negative flag index means no flag and hides the sprite.
        if (flag >= 0)
        {
            clanFlag.mainTexture = ClanFlagDB.Instance.GetFlag(flag);
            clanFlag.enabled = true;
        }
        else
        {
            clanFlag.enabled = false;
        }

        trophyLabel.text = trophy.ToString();
    }
}
