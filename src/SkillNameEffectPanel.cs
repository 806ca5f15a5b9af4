/*
 * Flashes a skill name. Init shows only the buttons whose names end with "_" plus the reaction
 * type and brings the panel in. Update dismisses the panel after more than one second.
 */
using UnityEngine;

public class SkillNameEffectPanel : MonoBehaviour {
	
	public UIButton[] btns;
	
	public UIPanelBase contentPanel;
	
	private float showTime;
	
	private bool running;
	
	private float duration = 1f;

	public void Init(GeneralReact gr) {
		showTime = 0f;
		running = true;
		foreach (var b in btns) {
			b.renderer.enabled = b.name.EndsWith("_" + gr.type);
		}
		contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward); 
		
	}
	
	void Update() {
		if (!running) {
			return;
		}
		showTime += Time.deltaTime;
		if (showTime > duration) {
			running = false;
			contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack); 
		}
	}
}
