/*
 * Sets this object's Renderer sorting layer and order once at Start. The enum names go through
 * ToString, so each must match a sorting layer name.
 */
using UnityEngine;

public class Layer : MonoBehaviour {
    public enum Layers {Background, Foreground, Monster, Player, UI};
    public Layers LayerName = Layers.Monster;
	public int SortingOrder = 0;
    
    void Start() {
        this.gameObject.GetComponent<Renderer>().sortingLayerName = LayerName.ToString();
        this.gameObject.GetComponent<Renderer>().sortingOrder = SortingOrder;
    }
}
