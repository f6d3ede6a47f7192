/*
 * Drives a UI Image on this object. Start centres the pivot, records the local position, squashes
 * the height to 0.8 and loads the sprite for the current level's type. Callers then stretch,
 * rotate, move or reset it. set_end_selector keeps it with that sprite or destroys it, and a
 * shuffle also destroys it.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.

public class ControlSelector : MonoBehaviour, ICanvasRaycastFilter
{
	private float pos_ini_x;
	private float pos_ini_y;
	public Sprite normalSelector;
	public Sprite finalSelector;

	void Start()
	{
		GetComponent<Image>().sprite = normalSelector;
		transform.Rotate(0, 0, 0);
		GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);
		// Stored before any move so set_start_pos can restore it.
		pos_ini_x = transform.localPosition.x;
		pos_ini_y = transform.localPosition.y;
		set_adjust_tam (1.0f, 0.8f);
		string type_level_selector = EstadoJuego.estadojuego.getLevelType (EstadoJuego.estadojuego.getActualLevelUser ());
		// Replaces any finalSelector set in the Inspector.
		finalSelector = Resources.Load<Sprite> ("Sprites/img_selector_" + type_level_selector);
	}

	void Update()
	{
		// Checked every frame, so once the static flag is set, every selector removes itself.
		if(DisplayBoard.pulsa_shuffle)
		{
			Destroy(this.gameObject);
		}
	}

	public void set_end_selector(bool encontrado, int numSelect)
	{
		if (encontrado) {
			GetComponent<Image> ().sprite = finalSelector;
		} else {
			Destroy(this.gameObject);
		}
	}

	public void set_rotation(float rotate)
	{
		set_adjust_pivot (0.5f, 0.5f);
		// Resets the 1 x 0.8 scale from Start before turning.
		transform.localScale = new Vector2(1,1);
		transform.Rotate(0, 0, rotate);
	}

	public void set_long(float tam)
	{
		GetComponent<RectTransform>().sizeDelta = new Vector2(tam, GetComponent<RectTransform >().sizeDelta.y);
	}

	public void set_adjust_tam(float x, float y)
	{
		transform.localScale = new Vector2 (x, y);
	}

	public void set_adjust_pos(float x, float y)
	{
		// Offsets add to the current position, so two calls with (5, 0) move it 10 right.
		transform.localPosition = new Vector2 (transform.localPosition.x + x, transform.localPosition.y + y);
	}

	public void set_start_pos()
	{
		transform.localPosition = new Vector2 (pos_ini_x, pos_ini_y);
	}

	public void set_adjust_pivot(float x, float y)
	{
		GetComponent<RectTransform> ().pivot = new Vector2 (x, y);
	}

	public bool IsRaycastLocationValid (Vector2 screenPoint, Camera eventCamera)
	{
		// Returning false lets clicks pass through to the elements beneath.
		return false;
	}
}
