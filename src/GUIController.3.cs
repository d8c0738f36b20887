using UnityEngine;


public class GUIController : MonoBehaviour 
{
    public enum GUIType
    {
        Normal,
        Iaction,
        Iamenu,
        Iapopup,
        Iatruco,
        Reverse,
        Count
    }

    public string Nom = "Normal";
    public float jocLimitX = 5f; // límite de movimiento de los elementos
    public float jocLimitY = 3f;
    public float RespPPC = 500; //Resolución del mockup con el que se han diseñado los elementos en pixeles por cm
    public float customPPC = 500; 
    public bool pantalla169 = true;
    private Vector3 posicionInicial;
    private bool colocado = false;

    void Awake()
    {
        // Only the object named "Normal" keeps the MainCamera tag and an enabled AudioListener, so
        // one listener stays active.
        transform.SetParent(Camera.main.transform);
        if (name == "Normal") transform.tag = "MainCamera"; else transform.tag = "Untagged";
        if (transform.GetComponent<AudioListener>() != null) transform.GetComponent<AudioListener>().enabled = (name == "Normal") ? true : false;
    }

    void Start() 
    {
        scala();
    }

    void Update() 
    {
        // Attaches once, on the first frame a target is tracked; colocado stops later frames from
        // re-parenting.
        if (colocado == false && AugmentedReality.instance.hasObjectiveTracked())
        {
            transform.SetParent(AugmentedReality.instance.getObjectiveTracked().gameObject.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.Euler(90f,0f,0f);

            
            colocado = true;
        }

        // Keeps local x within ±jocLimitX and y within ±jocLimitY every frame; z is not limited.
        transform.localPosition = new Vector3(
            Mathf.Clamp(transform.localPosition.x, -jocLimitX, jocLimitX), 
            Mathf.Clamp(transform.localPosition.y, -jocLimitY, jocLimitY), 
            transform.localPosition.z
            );
	}

    public void scala()
    {
        // Scale from screen pixels over the design density. The correction term is zero at exact
        // 16:9, so 1080 height with 1920 width and RespPPC 500 gives x = 1080 / 500 / 2.4 = 0.9.
        transform.localScale = new Vector3(
            // si la pantalla es 16:9 las camaras están giradas y la x correcponde a Y y viceversa. * x Y y dependiendo de la orientación de la pantalla.
            (pantalla169) ? Screen.height / (RespPPC + RespPPC * ((Screen.width * 9) - (Screen.height * 16)) / (Screen.height * 16)) / 2.4f : Screen.width / (RespPPC + RespPPC * ((Screen.height * 9) - (Screen.width * 16)) / (Screen.width * 16)) / 2.4f,
            (pantalla169) ? Screen.width  / (RespPPC + RespPPC * ((Screen.height * 9) - (Screen.width * 16)) / (Screen.width * 16)) / 2.4f : Screen.height / (RespPPC + RespPPC * ((Screen.width * 9) - (Screen.height * 16)) / (Screen.height * 16)) / 2.4f,
            transform.localScale.z);
    }
}
