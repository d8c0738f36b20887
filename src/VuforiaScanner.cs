/*
 * Vuforia scanner. setup creates a new object-tracking dataset once, scanActive loads and
 * activates the dataset stored at databasePath, and cleanUp destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class VuforiaScanner : AbstractScanner
{
    Vuforia.DataSet dataset;
    
    public override string getName()
    {
            return "Vuforia"; 
    }

    public override bool setup()
    {
        variables = new List<Variable>();

        // Creation happens only from NOT_INITIALIZED; later calls just reset variables and return
        // true. A null dataset returns false with the state unchanged.
        if (State == StateEnum.NOT_INITIALIZED)
        {
            dataset = Vuforia.TrackerManager.Instance.GetDataSetTracker<Vuforia.ObjectTracker>().CreateDataSet();
            if (dataset == null) // data set was not loaded
            {
                return false;
            }

            if (getState() == StateEnum.NOT_INITIALIZED)
            {
                setState(StateEnum.READY);
            }
            else
            {
                setState(StateEnum.OK);
            }
        }

        return true;
    }

    public override void scanActive(bool doScan)
    {
        // false does nothing and does not deactivate a loaded dataset. Load or activation failures
        // return silently.
        if (!doScan) return;
        
        if (dataset.Exists(databasePath))
        {
            if (!dataset.Load(databasePath))
            {
                
                return;
            }
            
            if (!Vuforia.TrackerManager.Instance.GetDataSetTracker<Vuforia.ObjectTracker>().ActivateDataSet(dataset))
            {
                
                return;
            }
        }
    }

    public override bool cleanUp()
    {
        if ( dataset == null)
            return false;

        // With nothing at databasePath, cleanUp returns true without destroying anything.
        if (dataset.Exists(databasePath))
        {
            if (!dataset.Destroy(dataset ,true))
            {
                return false;
            }
        }

        return true;
    }

}
