/*
 * Energy bar for one character. It reads the character's data through
 * CareerGarageUIManager.LoadDataExternal, builds MaxEnergy cells in a grid sized to the container,
 * colors the first Energy cells as filled, and counts down to the next refill. It refreshes on
 * enable and, while enabled, whenever the manager raises OnEnergyOfCharactersChanged. Energy above
 * MaxEnergy hides the cells and shows the count in an overload widget instead. Refreshes that are
 * not the initial one flash the cells three times and play an optional sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnergyUnit : MonoBehaviour {

    public Color FilledColor = Color.blue;
    public Color EmptyColor = Color.gray;

    public CharacterPlace characterType;


    public UIWidget container;
    public UIGrid grid;
    public GameObject seed;
    public GameObject seed_end;
    public int spacing = 2;

    public UILabel timeLabel;
    public AudioSource UpdatingAudio;
    public UIWidget overloadedWidget;
    public UILabel overLoadedCountLabel;

    BaseCareerItemsData.CharacterData data;

    TimeSpan remainingSpan;
    bool shouldUpdate = false;
    CareerGarageUIManager manager;

    /// <summary>
    /// The energy last drawn; -1 forces the next redraw, and the drawing coroutine exits early when
    /// energy is unchanged.
    /// </summary>
    int _lastUnitCount = -1;

	// Use this for initialization
	void Start () {
        data = CareerGarageUIManager.LoadDataExternal().GetCharacterData(characterType);
        manager = CareerGarageUIManager.GetMenager();
        UpdateUI(true);
	}

    void OnEnable ()
    {
        // data is still null when OnEnable comes before the first Start, so Start runs here.
        if(data==null)
        {
            Start();
        }
        else
        {
            UpdateUI(true);
        }
    
        if(manager!=null)
            manager.OnEnergyOfCharactersChanged += UpdateUINoneInit;
    }

    void OnDisable ()
    {

        if(manager!=null)
            manager.OnEnergyOfCharactersChanged -= UpdateUINoneInit;
    

    }

    void OnDestroy ()
    {
        if(manager!=null)
            manager.OnEnergyOfCharactersChanged -= UpdateUINoneInit;
    }
	
	// Update is called once per frame
	void Update () {

        // The countdown runs only after UpdateUI has found energy below max.
        if (!shouldUpdate)
            return;

        // Spans over one hour show hours:minutes':seconds", shorter ones show minutes':seconds";
        // e.g. 1h 5m 3s gives 1:5':3".
        if (remainingSpan.TotalHours > 1)
        {
            timeLabel.text = string.Format("{0}:{1}':{2}\"", remainingSpan.Hours, remainingSpan.Minutes, remainingSpan.Seconds);
        }
        else
        {
            timeLabel.text = string.Format("{0}':{1}\"", remainingSpan.Minutes, remainingSpan.Seconds);
        }

        // Counts down in unscaled time, so time scaling does not slow it; once the span drops
        // below zero, UpdateUI runs and reloads the span from data if energy is still below max.
        remainingSpan -= TimeSpan.FromSeconds(Time.unscaledDeltaTime);

        if (remainingSpan.TotalSeconds < 0)
        {
            UpdateUI();
        }

	}

    
    void CreateSeeds ()
    {
         // Clearing the grid also resets _lastUnitCount, so the new cells get colored.
         TransformHelper.ClearChildren(grid.transform);
        _lastUnitCount = -1;
        // Integer division: width 200, MaxEnergy 5 and spacing 2 give cells 38 wide in grid
        // columns 41 wide, since spacing/2 is 1.
        int FinalSeedWidth = container.width / data.MaxEnergy;
       

        // MaxEnergy-1 plain cells plus one seed_end cell make MaxEnergy children, which matches
        // the count check in UpdateUI.
        for (int i = 0; i < data.MaxEnergy-1; i++)
        {
            GameObject g = Instantiate(seed);
            g.SetActive(true);
            g.GetComponent<UIWidget>().width = FinalSeedWidth - spacing;
            g.transform.SetParent(grid.transform);
            g.transform.localScale = Vector3.one;
        }

        GameObject ge = Instantiate(seed_end);
        ge.SetActive(true);
        ge.GetComponent<UIWidget>().width = FinalSeedWidth - spacing;
        ge.transform.SetParent(grid.transform);
        ge.transform.localScale = Vector3.one;
        grid.cellWidth = FinalSeedWidth + spacing / 2;
        grid.Reposition();
    }
    public void UpdateUINoneInit ()
    {
        UpdateUI();
    }

    void UpdateUI (bool init = false)
    {
        // The grid is rebuilt only when its child count differs from MaxEnergy.
        if (grid.transform.childCount != data.MaxEnergy)
        {
            CreateSeeds();
        }

        var childs = grid.GetChildList();

        if (data.Energy < data.MaxEnergy)
        {
            shouldUpdate = true;
            timeLabel.enabled = true;
            remainingSpan = data.getRemainingSpanToNextFill();
        }
        else
        {
            timeLabel.enabled = false;
        }


        if (data.Energy > data.MaxEnergy)
        {
            UpdateEnergyWhenOverloaded(childs);
        }
        else
        {
            overloadedWidget.enabled = false;
            overLoadedCountLabel.enabled = false;
            StartCoroutine(UpdatingEnergyRootUI(childs , init));
        }
        



        

    }

    void UpdateEnergyWhenOverloaded(List<Transform> childs)
    {
        for (int i = 0; i < childs.Count; i++)
        {
            childs[i].GetComponent<UIWidget>().alpha = 0;
        }
        overloadedWidget.enabled = true;
        overLoadedCountLabel.enabled = true;
        overLoadedCountLabel.text = data.Energy.ToString();
        _lastUnitCount = -1;
    }

    IEnumerator UpdatingEnergyRootUI (List<Transform> childs , bool init)
    {

        if (data.Energy == _lastUnitCount)
            yield break;

        if(!init)
        {

            // Three on/off flashes of each cell's "shine" child at 0.3 alpha, 0.1 seconds per
            // step, about 0.6 seconds before recoloring.
            for (int i = 0; i < 3; i++)
            {
                foreach (var item in childs)
                {
                    item.Find("shine").GetComponent<UISprite>().alpha = 0.3f;
                }
                yield return new WaitForSeconds(0.1f);
                foreach (var item in childs)
                {
                    item.Find("shine").GetComponent<UISprite>().alpha = 0f;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        for (int i = 0, count = childs.Count; i < count; i++)
        {
            var trans = childs[i];
            var sprite = trans.GetComponent<UISprite>();
            // Cell i is filled when i+1 <= Energy; e.g. Energy 3 of 5 fills cells 0 to 2.
            sprite.color = (i + 1) <= data.Energy ? FilledColor : EmptyColor;
        }



        if(!init && UpdatingAudio != null)
            UpdatingAudio.Play();

        _lastUnitCount = data.Energy;
    }
}
