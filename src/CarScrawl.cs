/*
 * Binds a hue slider to the car returned by GetCarByState: Awake sets the slider from the stored
 * color scaled from 0–360 down to 0–1, and each slider change pushes the hue to the main menu and,
 * when it differs from the stored color, writes it into the car JSON and the car object and saves.
 */
using UnityEngine;

public class CarScrawl : UIBase {
	public UISlider bodySlide;
	private UIMainMenu menu;
	private UISlider SeleteSlider;
	private int SelectCarIndex;
	void Awake(){
		menu = CInstance<GameManager>.GetInstance()._panelMain.GetComponentInChildren<UIMainMenu>();
		bodySlide = transform.Find("BOTFrame/MainFrame/Scroll View_CarScrawl/Slid_Color_Cheshenyanse").GetComponent<UISlider>();

		EventDelegate.Add(bodySlide.onChange, OnBodyChange);
		transform.Find("BOTFrame/RightFrame/Btn_Save").gameObject.SetActive(false);
		CarData carData = CInstance<DataManager>.GetInstance().GetCarByState();
		SelectCarIndex = carData.index;

		bodySlide.value = carData.CarColor/360f;
	}

	void OnBodyChange () {
		menu.bodyHue =  bodySlide.value * 360;
		SeleteSlider = bodySlide;

		CarData carData = CInstance<DataManager>.GetInstance().GetCarByState();

		// Matching the stored color skips the save, so setting the slider to the car's current
		// hue, such as 180 staying 180, writes nothing.
		if (carData.CarColor != menu.bodyHue) {
			CInstance<DataManager>.GetInstance().carData["carDict"][carData.index-1]["color"] = (double)(SeleteSlider.value * 360);
			CInstance<DataManager>.GetInstance().GetCarByState().CarColor = SeleteSlider.value * 360;
			CInstance<DataManager>.GetInstance().SaveCarDict();
		}
	}
}
