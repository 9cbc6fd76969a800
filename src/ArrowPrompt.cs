using UnityEngine;

[System.Serializable]
public class ArrowPrompt : MonoBehaviour {
    public string message_type;	// message_type = "bonus_prompt or "setting_prompt" (eventually, customize it with more types if needed).
    public GameObject OBJ_CIRCLE;
    public GameObject OBJ_ARROW;
    public TextMesh TEXT_MESSAGE;

    public virtual void Awake () {
        TEXT_MESSAGE.gameObject.renderer.material.color = Color.black;
    }
    
    public virtual void Display (bool use_arrow) {
        gameObject.active = true;
        OBJ_CIRCLE.active = true;
        OBJ_CIRCLE.renderer.material.renderQueue = 13000;
        if (use_arrow) {
            OBJ_ARROW.renderer.material.renderQueue = 13001;	// 13000 - 13002 is the render queues for the bonus prompt that shows up.
            OBJ_ARROW.active = true;
        }
        TEXT_MESSAGE.gameObject.active = true;
        TEXT_MESSAGE.renderer.material.renderQueue = 13100;		// 13100 is the renderqueue for all text messages.
    }
    
    /// <summary>
    /// Shows the prompt, then sets the arrow pivot's z rotation in degrees and replaces the text
    /// and its size; the angle is applied to the arrow's parent, so the arrow turns about that pivot.
    /// </summary>
    public virtual void Display_Custom (bool use_arrow, int arrow_angle, float text_size, string message) {
        Display (use_arrow);
        if (use_arrow) {
            Vector3 arrow_angles = OBJ_ARROW.transform.parent.localEulerAngles;
            arrow_angles.z = arrow_angle;
            OBJ_ARROW.transform.parent.localEulerAngles = arrow_angles;
        }
        TEXT_MESSAGE.text = message;
        TEXT_MESSAGE.transform.localScale = new Vector3(text_size, text_size, text_size);
    }
    
    
    /// <summary>
    /// Passing true removes the prompt for good; false only deactivates it and its children so
    /// Display can bring it back.
    /// </summary>
    public virtual void Hide (bool destroy) {
        if (destroy)
            Destroy (gameObject);
        else
            gameObject.SetActiveRecursively (false);
                            
    }
}
