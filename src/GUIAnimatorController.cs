/*
 * Plays an intro animation on a HUD element once GuiGame.isCountdoownEnded becomes true. The
 * element is pushed away from its rest pose and tweened back with iTween in translation, rotation
 * and scale. Start clears the shared flag and GuiGame.eventList. The coroutine then adds this
 * controller to that list, which is kept sorted by lockMenu. Each finished tween calls OnComplete,
 * which starts the coroutine again, so the animation repeats while the flag stays true.
 */
using UnityEngine;
using System.Collections;


public class GUIAnimatorController : MonoBehaviour
{
    public int lockMenu = 0; // desactiva y activa movimientos por la puntuación

    public GUIAnimation animacionT;
    public GUIAnimation animacionR;
    public GUIAnimation animacionS;
    public float tiempoEspera=0;

    void Start()
    {
        GuiGame.isCountdoownEnded = false;
        GuiGame.eventList.Clear();
        StartCoroutine(IniciarAnimaciones());
    }

    IEnumerator IniciarAnimaciones()
    {
        // Snapping to the rest pose first (origin, no rotation, unit scale) makes every restart
        // from OnComplete begin from the same values.
        FinalPos();

        yield return new WaitForSeconds(tiempoEspera);
        // The two speed HUD objects named here are animated but never registered. The Contains
        // check keeps repeated runs from adding this controller twice.
        if(gameObject.name != "scr_uiHudLeftSpeed" && gameObject.name != "scr_uiHudRightSpeed" && !GuiGame.eventList.Contains(this))GuiGame.eventList.Add(this);
        GuiGame.eventList.Sort(ConToF);

        while (!GuiGame.isCountdoownEnded)
            yield return null;

        // Only the x and z of valor decide whether this tween runs. The element starts at -valor
        // and moves by valor, ending at the local origin: valor (0,0,50) slides it from z -50 to
        // 0. The curve's name is passed as the ease type and its color as the loop type.
        if (animacionT.duraccion > 0 && (animacionT.valor.x != 0 || animacionT.valor.z != 0))
        {
            transform.localPosition = InicioPos();
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", transform.localPosition + animacionT.valor,
                "islocal", true,
                "time", animacionT.duraccion,
                "easetype", animacionT.curva.name,
                "looptype", animacionT.curva.color,
                "oncompletetarget", gameObject, // solo se devuelve cuando termina la función y no en cada paso, usar "onupdatetarget" para hacerlo en cada paso...
                "oncomplete", "OnComplete",
                "oncompleteparams", "T"
                )); 			
        }

        // Rotation works the same way on z alone: valor 90 starts the z angle at -90, and
        // RotateAdd turns it back to 0.
        if (animacionR.duraccion > 0 && animacionR.valor != 0)
        {            
            transform.localEulerAngles = new Vector3(
                transform.localEulerAngles.x,
                transform.localEulerAngles.y,
                InicioPos(1).z);

            iTween.RotateAdd(gameObject, iTween.Hash(
                "amount", new Vector3(0, 0, animacionR.valor), 
                "islocal", true,
                "time", animacionR.duraccion, 
                "easetype", animacionR.curva.name,
                "looptype", animacionR.curva.color,
                "oncompletetarget", gameObject, // solo se devuelve cuando termina la función y no en cada paso, usar "onupdatetarget" para hacerlo en cada paso...
                "oncomplete", "OnComplete",
                "oncompleteparams", "R"
                ));
        }

        // Scale starts at one minus valor, and ScaleAdd adds back only valor's x and z, so those
        // two axes end at 1.
        if (animacionS.duraccion > 0 && (animacionS.valor.x != 0 || animacionS.valor.z != 0))
        {
            transform.localScale = InicioPos(2);
            iTween.ScaleAdd(gameObject, iTween.Hash(
                "amount", new Vector3(animacionS.valor.x, 0, animacionS.valor.z),
                "time", animacionS.duraccion,
                "easetype", animacionS.curva.name,
                "looptype", animacionS.curva.color,
                "oncompletetarget", gameObject, // solo se devuelve cuando termina la función y no en cada paso, usar "onupdatetarget" para hacerlo en cada paso...
                "oncomplete", "OnComplete",
                "oncompleteparams", "S"
                ));
        }
        yield return 0;
    }

    /// <summary>
    /// iTween calls this with "T", "R" or "S" when a tween ends. Each call starts a new run, so a
    /// controller with two tweens enabled starts two runs per cycle. Only "T" re-adds this
    /// controller to the list, and it does so without the Contains check.
    /// </summary>
    public void OnComplete(string Nom)
    {
        StartCoroutine(IniciarAnimaciones());
        switch (Nom)
        {
            case "T":
                GuiGame.eventList.Add(this);
                GuiGame.eventList.Sort(ConToF);
                break;
            default:
                break;
        }
    }


    Vector3 InicioPos(int var = 0)
    {
        switch (var)
        {
            case 0:
                return Vector3.zero - animacionT.valor;
            case 1:
                return new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0 - animacionR.valor);
            case 2:
                return Vector3.one - animacionS.valor;
            default:
                return Vector3.zero;
        }
    }
    void FinalPos()
    {
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    #region Event Functions

    /// <summary>
    /// Orders List.Sort by lockMenu from high to low: lockMenu 3 against 1 returns -1, so 3 comes
    /// first.
    /// </summary>
    int ConToF(GUIAnimatorController o1, GUIAnimatorController o2)
    {
        if (o1.lockMenu - o2.lockMenu > 0) return -1;
        if (o1.lockMenu - o2.lockMenu < 0) return 1;
        return 0;
    }
    #endregion
}
