/*
 * One barrel cell, whose numeric name selects its sprite from Resources. While playing, it drops
 * one cell pitch per frame. Whether playing or not, it wraps back to the top once it passes the
 * barrel's bottom edge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BarrelElement : MonoBehaviour
{
    private bool play = false;
    private float timeToMove = 0;
    private Barrel barrel;

    private float barrelSize;

    void Awake()
    {
        barrel = GetComponentInParent<Barrel>();
    }

    void Start()
    {
        Sprite sprite = Resources.Load<Sprite>(this.name);
        this.GetComponent<Image>().sprite = sprite;
        // Names 1 to 9 are reloaded with a leading zero; int.Parse throws if the name is not an
        // integer.
        if (int.Parse(this.name) >= 1 && int.Parse(this.name) <= 9)
        {
            this.GetComponent<Image>().sprite = Resources.Load<Sprite>("0" + this.name);
        }
    }

    void Update()
    {
        if (play)
        {
            // Moves one full cell pitch every frame regardless of frame time, so the cell always
            // stays on the cell grid; the countdown uses unscaled time.
            this.transform.localPosition = this.transform.localPosition + new Vector3(0, -(barrel.cellSize + barrel.offset), 0);

            timeToMove -= Time.unscaledDeltaTime;
            if (timeToMove <= 0)
            {
                play = false;
            }
        }

        // For example, with BarrelSize 540 and cell 100, a cell below -270 jumps to 220.
        if (this.transform.localPosition.y < -barrel.BarrelSize / 2)
        {
            this.transform.localPosition = new Vector2(0, barrel.BarrelSize / 2 - barrel.cellSize / 2);
        }
    }

    public void Play(float time)
    {
        play = true;
        timeToMove = time;
    }
}
