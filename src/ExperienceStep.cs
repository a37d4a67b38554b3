/*
 * Serializable record of one experience unlock step, pairing names, a type and a description with
 * the step value returned by its getters.
 */
using UnityEngine;
using System;

[Serializable]
public class ExperienceStep {

    public int index;

    public int xpUnlockStep;
    public string nickname = "empty";
    public string savename = "empty";
    public string type = string.Empty;
    
    public string description = "?";

    /// <summary>
    /// The single name fills both nickname and savename; index, type and description keep their
    /// defaults.
    /// </summary>
    public ExperienceStep(string nam, int step)
    {
        nickname = nam;
        savename = nam;
        xpUnlockStep = step;
    }

    public int getIndex()
    {
        return index;
    }

    public string getName()
    {
        return nickname;
    }

    public int getStep()
    {
        return xpUnlockStep;
    }

    public string getType()
    {
        return type;
    }

    public string getDescription()
    {
        return description;
    }
}
