/*
 * Lays out the child BarrelElement cells in a vertical column centred on this object, and starts
 * them all spinning for one shared random duration. BarrelSize is read by each element to know
 * when to wrap.
 */
using UnityEngine;
using UnityEngine.UI;

public class Barrel : MonoBehaviour {

    public float cellSize;
    public float offset = 0;

    private BarrelElement[] barrelElements;
    public float BarrelSize;
	// Use this for initialization
	void Start () {
        barrelElements = GetComponentsInChildren<BarrelElement>();

        // For example, 5 cells of 100 with an offset of 10 give 540.
        BarrelSize = cellSize * barrelElements.Length + offset * (barrelElements.Length - 1);
        for (int i = 0; i < barrelElements.Length; i++)
        {
            barrelElements[i].GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize, cellSize);
            // The index minus half the count (integer division) centres the column: with 5 cells
            // the steps run -2 to 2, so cell 2 sits at y 0.
            int countStep = i - barrelElements.Length / 2;
            float diff = countStep * (cellSize + (i != 0 || i != barrelElements.Length -1 ? offset : 0));

            barrelElements[i].GetComponent<RectTransform>().localPosition = new Vector2(0, diff);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public float Play()
    {
        // The float overload is used; the duration is returned so the caller can wait for the
        // slowest barrel.
        float time = Random.Range(0.5f, 7);

        foreach(BarrelElement element in barrelElements)
        {
            element.Play(time);
        }

        return time;
    }
}
