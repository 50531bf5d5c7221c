/*
 * Changes the look of shared materials the first time a trigger is entered. Start subscribes to
 * the trigger and saves each original material's properties into its backup. The first OnEnter
 * copies each NewMaterial's properties onto the original and unsubscribes, so the switch happens
 * only once. Because the originals themselves are modified, every renderer using them changes too.
 * In the editor, OnDisable copies the backups back onto the originals.
 */
using System;
using Unity.Components.Events;
using Unity.Components.Logs;
using Unity.Extensions;
using UnityEngine;

public class SwitchVisualEnvironment : MonoBehaviour
{
    [Serializable]
    public class MaterialSwitch
    {
        public string Name;
        public Material OriginalMaterial;
        public Material NewMaterial;
        public Material BackupMaterial;
    }

    public MaterialSwitch[] Items;

    public BBTrigger Trigger;

    void Start()
    {
        if (Trigger == null)
            Trigger = gameObject.GetOrCreate<BBTrigger>();

        Trigger.OnEnter += OnTrigger;

        Log.Debug("backuping environment...");

        foreach (var materialSwitch in Items)
        {
            if (materialSwitch.OriginalMaterial != null)
            {
                if (materialSwitch.BackupMaterial == null)
                {
                    // Without an assigned backup a new material copy is created; an assigned
                    // backup is overwritten with the original's properties instead.
                    materialSwitch.BackupMaterial = new Material(materialSwitch.OriginalMaterial);
                }
                else
                {
                    materialSwitch.BackupMaterial.CopyPropertiesFromMaterial(materialSwitch.OriginalMaterial);
                }
            }
        }

        Log.Debug("backuping environment...done");
    }

    private void OnTrigger(Trigger sender)
    {
        // Unsubscribes first, so later entries do nothing.
        Trigger.OnEnter -= OnTrigger;

        Log.Debug("switching environment...");

        foreach (var materialSwitch in Items)
        {
            if (materialSwitch.OriginalMaterial != null)
            {
                // Items without an OriginalMaterial are skipped in the backup, switch and revert
                // passes alike.
                materialSwitch.OriginalMaterial.CopyPropertiesFromMaterial(materialSwitch.NewMaterial);
            }
        }

        Log.Debug("switching environment...done");
    }

    void Revert()
    {
        Log.Debug("reverting environment...");

        foreach (var materialSwitch in Items)
        {
            if (materialSwitch.OriginalMaterial != null)
            {
                materialSwitch.OriginalMaterial.CopyPropertiesFromMaterial(materialSwitch.BackupMaterial);
            }
        }

        Log.Debug("reverting environment...done");
    }

    void OnDisable()
    {
        if (Application.isEditor)
        {
            Revert();
        }
    }
}
