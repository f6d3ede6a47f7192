/*
 * Drives one pack tile in the pack menu: it runs idle shake animations, plays the unlock
 * transition, fills the letter icon by ink progress and routes taps. clickOnPack either forwards
 * the tap to the UIManager or asks EstadoJuego to buy the pack and reacts to the result.
 * runAnimationForUnlocking sets a flag, and Update carries out the fade-out, sprite swap and
 * fade-in frame by frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackButton : MonoBehaviour {
	UIManager uiMan;
    public Button button;

	public Text packLabel;
	public Text priceLabel;
	public Image boxIcon;
	public Image letterIcon;
	public Image letterIconFilled;
	public Image pencilIcon;
	
	public Text arcadeMonth;
	public Text arcadeDay;

	public int packId;

	/// <summary>
	/// True from runAnimationForUnlocking until the fade-in finishes; clicks are ignored meanwhile.
	/// </summary>
	private bool purchaseAnimation;
	private bool imageChanged;
	/// <summary>
	/// Whole-second value of time at which the next shake plays; 0 means not yet scheduled.
	/// </summary>
	private int animTime;
	private float time;
	
	public Animator shakeAnim; 
	public Animator priceLabelAnim;

	void Start () {
		GameObject screenManagerObj = GameObject.FindGameObjectWithTag("UIManager");
		uiMan = (UIManager) screenManagerObj.GetComponent(typeof(UIManager));
		purchaseAnimation = false;
		imageChanged = false;
	}

	void Update()
	{
		// A pack id of -10 gets no shake or unlock animation.
		if(packId == -10)
			return;
		
		time += Time.deltaTime;
		
		// First schedule falls 5 to 44 seconds after start, since the integer Random.Range
		// excludes its upper bound.
		if(animTime == 0)
		{	
			animTime = Random.Range(5, 45);
		}
		
		if(purchaseAnimation)
		{
			if(imageChanged)
			{
				Color tempColor = boxIcon.color;
				// The step is per frame, not per second, so a full fade takes about 20 frames
				// whatever the frame rate.
				tempColor.a += 0.05f;
				boxIcon.color = tempColor;
				if(boxIcon.color.a >=1f)
				{	
					letterIcon.enabled = true;
					letterIconFilled.enabled = true;
					
					letterIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_letter_"+EstadoJuego.estadojuego.getPackLetterID(packId));
					letterIconFilled.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_letter_"+EstadoJuego.estadojuego.getPackLetterID(packId));
					calculateInkOfPack();
					purchaseAnimation = false;
					// After unlocking, the next shake is scheduled 5 to 29 seconds later.
					animTime = Random.Range(5,30) + (int) time;
				}
			}
			else
			{
				Color tempColor = boxIcon.color;
				tempColor.a -= 0.05f;
				boxIcon.color = tempColor;
				if(boxIcon.color.a <=0f)
				{
					// The box is fully hidden here, so the opened sprite and the removal of price
					// and pencil are not seen; the next frames fade it back in.
					imageChanged = true;
					Destroy(pencilIcon);
					Destroy(priceLabel);
					boxIcon.sprite = Resources.Load<Sprite> ("Sprites/img_mainMenu_packOpened");
				}
			}
		}
		else if(animTime <= (int)time)
		{
			shakeAnim.Play("pack_shake",0,0);
			animTime = Random.Range(5,45) + (int) time;
		}
	}
	
	public void calculateInkOfPack()
	{
        // Ratios strictly between 0.85 and 1 are shown as 0.85, so a nearly full pack does not
        // look complete. For example, 9 of 10 ink gives 0.9, shown as 0.85, while 10 of 10 shows
        // 1.
        float filled = (float)((double)EstadoJuego.estadojuego.getInkPerPack(packId) / (double)EstadoJuego.estadojuego.getMaxInkPerPack(packId));

        if (filled < 1f && filled > 0.85f)
        {
            letterIcon.GetComponent<Scrollbar>().size = 0.85f;
        }
        else
        {
		    letterIcon.GetComponent<Scrollbar>().size = filled;
        }
    }
    public void clickOnPack()
    {
		if(purchaseAnimation){
			return;
		}
		
        // Ids -1 and -10 skip the unlock check. Unlock values other than 1 or 0 do nothing.
        if (packId == -1 || packId == -10 || EstadoJuego.estadojuego.isPackUnlocked(packId) == 1)
        {
			
			uiMan.getClickFromPack(packId);
        }
        else if (EstadoJuego.estadojuego.isPackUnlocked(packId) == 0)
        {
            //Send the request of purchase to the user manager.
            if (EstadoJuego.estadojuego.performPackPurchase (packId)) {
				uiMan.getClickFromPackAndPurchase(packId);
            }
            else {
				playAnimationNotEnoughBalance();
            }
        }
    }

	private void playAnimationNotEnoughBalance(){
		priceLabelAnim.Play("bounce",0,0);
		GameObject scrollListObj = GameObject.FindGameObjectWithTag("ScrollList");
		CreateScrollList scrollList = (CreateScrollList) scrollListObj.GetComponent(typeof(CreateScrollList));
		scrollList.playWorchiesBalanceAnimation ();
	}
	
	/// <summary>
	/// Besides answering, this changes the tile: when unlocked it destroys the price and pencil,
	/// and otherwise it hides both letter icons.
	/// </summary>
	public bool isUnlocked()
	{
        if (EstadoJuego.estadojuego.isPackUnlocked(packId) == 1)
        {
			Destroy(pencilIcon);
			Destroy(priceLabel);
			return true;
		}
		else
		{
			letterIcon.enabled = false;
			letterIconFilled.enabled = false;
			return false;
		}
	}
	public void setDateForArcade()
	{

        // The month number, 1 to 12, picks a localized month-name key.
        arcadeMonth.text = EstadoJuego.estadojuego.getDisplayVariableLanguage("txt_month_title_" + System.DateTime.Now.Month.ToString());
        arcadeDay.text = System.DateTime.Now.Day.ToString();
    }

	public void runAnimationForUnlocking()
	{
		if(EstadoJuego.estadojuego.getSound_setting()){
			SoundManager.SM.playOpenBox();		
		}
		purchaseAnimation = true;
	}
}
