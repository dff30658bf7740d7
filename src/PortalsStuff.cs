/*
 * Tracks which colliders are touching a portal's inside, outside, ignore and block volumes and
 * turns that membership into a single zone per object. AddToZone only records an entry or marks it
 * with a pending status, and it sets a refresh flag when something changes. On the next
 * FixedUpdate, RecalculateZones classifies every pending entry through ProcessObject, and
 * CleanUpZones drops entries queued for removal. The controller is then asked to recompute portal
 * collisions. The per-object classification lives in a table obtained from that controller, chosen
 * by this portal's tag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Zones an object can be reported in. Only Inside, Outside, Ignore and Block have their own
/// tables, while Block2 and None appear only as results of the classification in ProcessObject.
/// </summary>
public enum Zone 
{
	Inside,
	Outside,
	Ignore,
	Block,
	Block2,
	None
};

/// <summary>
/// Per-entry state: None marks an entry already processed, Remove queues it for deletion and counts
/// as absent in ObjectInZones, and Modified is set on an object whose classified zone changed.
/// </summary>
public enum Status
{
	Inside,
	Outside,
	Ignore,
	Block,
	None,
	Remove,
	Modified
};


[System.Serializable]
public class PortalsStuff : MonoBehaviour
{
    /// <summary>
    /// Membership tables keyed by GameObject instance id, each value an iZone holding the collider
    /// and its pending status.
    /// </summary>
    Hashtable InsideZone;
    Hashtable OutsideZone;
    Hashtable IgnoreZone;
    Hashtable BlockZone;

    /// <summary>
    /// Keys waiting to be deleted from the matching table; deletion is deferred because a Hashtable
    /// cannot be changed while RecalculateZones is enumerating it.
    /// </summary>
    UnityScript.Lang.Array InsideRem;
    UnityScript.Lang.Array OutsideRem;
    UnityScript.Lang.Array IgnoreRem;
    UnityScript.Lang.Array BlockRem;

    PortalColisionController PCScript;
    /// <summary>
    /// Classification table taken from the controller in Init, keyed by instance id and holding one
    /// iObject per object.
    /// </summary>
    Hashtable objects;
    /// <summary>
    /// Set whenever an entry is added or its status changes; FixedUpdate does no work while it is
    /// false.
    /// </summary>
    bool Refresh;

    bool Initialized;

    /// <summary>
    /// Returns null when the id is not in the table, since the Hashtable indexer yields null for a
    /// missing key, and also for Block2 or None, which have no table.
    /// </summary>
    public virtual iZone GetObjectFromZone(int id_, Zone zone_)
    {
        iZone o = null;
        switch(zone_)   
        {
            case Zone.Inside:
                o = InsideZone[id_] as iZone;
                break;
            case Zone.Outside:
                o = OutsideZone[id_] as iZone;
                break;
            case Zone.Ignore:
                o = IgnoreZone[id_] as iZone;
                break;
            case Zone.Block:
                o = BlockZone[id_] as iZone;
                break;
        }
        return o;
    }

    /// <summary>
    /// Status merging: a new entry takes the given status, and an entry with a pending status
    /// adopts any other non-None status, so a queued Remove can be cancelled by a later report. A
    /// settled entry (None) only accepts Remove; for example, a settled Inside entry reported again
    /// with Inside stays None and triggers no refresh. The tables are created in Start, so Start
    /// has to run first.
    /// </summary>
    public virtual void AddToZone(Collider object_, Zone zone_, Status status_)
    {
        // Unity's bool conversion is false for a destroyed collider as well as for null.
        if (!object_)
            return;

        int id = object_.gameObject.GetInstanceID();
        iZone zoneObject = this.GetObjectFromZone(id, zone_);

        // A stale entry whose collider is gone is treated as absent. It is replaced by a new one
        // under the same key, which may still be present until the cleanup drops it.
        if (zoneObject == null || !zoneObject.@object)
        {
            // Removing something that is not tracked needs no work.
            if (status_ == Status.Remove)
                return;

            zoneObject = new iZone(object_, status_);
            switch (zone_)
            {
                case Zone.Inside:
                    InsideZone[id] = zoneObject;
                    break;
                case Zone.Outside:
                    OutsideZone[id] = zoneObject;
                    break;
                case Zone.Ignore:
                    IgnoreZone[id] = zoneObject;
                    break;
                case Zone.Block:
                    BlockZone[id] = zoneObject;
                    break;
            }

            Refresh = true;
        }
        else if (zoneObject.status != Status.None)
        {
            if (status_ != Status.None && zoneObject.status != status_)
            {
                zoneObject.status = status_;
                Refresh = true;
            }
        }
        else if (status_ == Status.Remove)
        {
            zoneObject.status = status_;
            Refresh = true;
        }
    }

    /// <summary>
    /// Builds a "name [zone|status]; " list of the live entries across the four tables, skipping
    /// entries whose collider is gone.
    /// </summary>
    public virtual string DebugZones()
    {
        iZone zoneObject = null;
        string debugString = string.Empty;

        foreach(DictionaryEntry de in InsideZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject != null && zoneObject.@object)
                debugString += zoneObject.@object.gameObject.name + " [Inside|" + zoneObject.status + "]; ";
        }
        foreach (DictionaryEntry de in OutsideZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject != null && zoneObject.@object)
                debugString += zoneObject.@object.gameObject.name + " [Outside|" + zoneObject.status + "]; ";
        }
        foreach (DictionaryEntry de in IgnoreZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject != null && zoneObject.@object)
                debugString += zoneObject.@object.gameObject.name + " [Ignore|" + zoneObject.status + "]; ";
        }
        foreach (DictionaryEntry de in BlockZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject != null && zoneObject.@object)
                debugString += zoneObject.@object.gameObject.name + " [Block|" + zoneObject.status + "]; ";
        }

        return debugString;
    }

    /// <summary>
    /// Same listing for the classification table, showing each object's derived zone instead of a
    /// table name.
    /// </summary>
    public virtual string DebugObjects()
    {
        iObject zoneObject = null;
        string debugString = string.Empty;

        foreach (DictionaryEntry de in objects)
        {
            zoneObject = de.Value as iObject;
            if (zoneObject != null && zoneObject.@object)
                debugString += zoneObject.@object.gameObject.name + " [" + zoneObject.zone + "|" + zoneObject.status + "]; ";
        }

        return debugString;
    }

    /// <summary>
    /// Walks each table and classifies every entry that has a pending status, then resets it to
    /// None or, if its status is Remove, queues it for deletion. Entries are processed before any
    /// deletion so that ProcessObject still sees Remove entries, which ObjectInZones treats as
    /// absent.
    /// </summary>
    public virtual void RecalculateZones()
    {
        iZone zoneObject = null;
        foreach (DictionaryEntry de in InsideZone)
        {
            zoneObject = de.Value as iZone;
            // An entry with no iZone or no collider is queued by its table key, because no id can
            // be read from it.
            if (zoneObject == null || zoneObject.@object == null)
            {
                InsideRem.Push(de.Key);
                continue;
            }

            if (zoneObject.status != Status.None)
                this.ProcessObject(zoneObject);

            if (zoneObject.status == Status.Remove)
                InsideRem.Push(zoneObject.id);
            else
                zoneObject.status = Status.None;
        }
        foreach (DictionaryEntry de in OutsideZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject == null || zoneObject.@object == null)
            {
                OutsideRem.Push(de.Key);
                continue;
            }

            if (zoneObject.status != Status.None)
                this.ProcessObject(zoneObject);

            if (zoneObject.status == Status.Remove)
                OutsideRem.Push(zoneObject.id);
            else
                zoneObject.status = Status.None;
        }
        foreach (DictionaryEntry de in IgnoreZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject == null || zoneObject.@object == null)
            {
                IgnoreRem.Push(de.Key);
                continue;
            }

            if (zoneObject.status != Status.None)
                this.ProcessObject(zoneObject);

            if (zoneObject.status == Status.Remove)
                IgnoreRem.Push(zoneObject.id);
            else
                zoneObject.status = Status.None;
        }
        foreach (DictionaryEntry de in BlockZone)
        {
            zoneObject = de.Value as iZone;
            if (zoneObject == null || zoneObject.@object == null)
            {
                BlockRem.Push(de.Key);
                continue;
            }

            if (zoneObject.status != Status.None)
                this.ProcessObject(zoneObject);

            if (zoneObject.status == Status.Remove)
                BlockRem.Push(zoneObject.id);
            else
                zoneObject.status = Status.None;
        }
    }

    /// <summary>
    /// Must run after RecalculateZones. Removing a key that is already gone is a no-op, so a key
    /// queued twice does no harm.
    /// </summary>
    public virtual void CleanUpZones()
    {
        for (int i = 0; i < InsideRem.length; i++)
            InsideZone.Remove(InsideRem[i]);

        InsideRem.Clear();

        for (int i = 0; i < OutsideRem.length; i++)
            OutsideZone.Remove(OutsideRem[i]);

        OutsideRem.Clear();

        for (int i = 0; i < IgnoreRem.length; i++)
            IgnoreZone.Remove(IgnoreRem[i]);

        IgnoreRem.Clear();

        for (int i = 0; i < BlockRem.length; i++)
            BlockZone.Remove(BlockRem[i]);

        BlockRem.Clear();
    }

    /// <summary>
    /// Maps an object's membership across the four tables to one zone in the classification table.
    /// The five tests below are mutually exclusive, because each differs from every other in at
    /// least one required table, so at most one applies. A changed zone records the old one in from
    /// and sets Modified. If no test matches, for example for an object only in Block, or in Ignore
    /// and Block without Outside, the controller is told to remove it for this portal's tag.
    /// </summary>
    public virtual void ProcessObject(iZone object_)
    {
        iObject prtObj = null;        
        bool delete = true;

        prtObj = objects[object_.id] as iObject;
        // A stale record whose collider is destroyed is replaced by a fresh one with zone None, so
        // any test that matches below counts as a change.
        if (prtObj != null && !prtObj.@object)
        {
            objects.Remove(object_.id);
            prtObj = null;
        }

        if (prtObj == null)
        {
            prtObj = new iObject(object_.@object, Status.None, Zone.None);
            objects.Add(object_.id, prtObj);
        }

        // Inside wins regardless of what the other tables hold.
        if(this.ObjectInZones(prtObj.id, -1, -1, 1, -1))
        {
            if (prtObj.zone != Zone.Inside)
            {
                prtObj.from = prtObj.zone;
                prtObj.zone = Zone.Inside;
                prtObj.status = Status.Modified;
            }
            delete = false;
        }

        // Only Outside: live there and absent from Block, Inside and Ignore.
        if (this.ObjectInZones(prtObj.id, 1, 0, 0, 0))
        {
            if (prtObj.zone != Zone.Outside)
            {
                prtObj.from = prtObj.zone;
                prtObj.zone = Zone.Outside;
                prtObj.status = Status.Modified;
            }
            delete = false;
        }

        // Only Ignore: absent from Outside, Block and Inside.
        if (this.ObjectInZones(prtObj.id, 0, 0, 0, 1))
        {
            if (prtObj.zone != Zone.Ignore)
            {
                prtObj.from = prtObj.zone;
                prtObj.zone = Zone.Ignore;
                prtObj.status = Status.Modified;
            }
            delete = false;
        }

        // Outside and Block together, with neither Inside nor Ignore.
        if (this.ObjectInZones(prtObj.id, 1, 1, 0, 0))
        {
            if (prtObj.zone != Zone.Block)
            {
                prtObj.from = prtObj.zone;
                prtObj.zone = Zone.Block;
                prtObj.status = Status.Modified;
            }
            delete = false;
        }

        // Outside and Ignore, without Inside, whatever Block holds.
        if (this.ObjectInZones(prtObj.id, 1, -1, 0, 1))
        {
            if (prtObj.zone != Zone.Block2)
            {
                prtObj.from = prtObj.zone;
                prtObj.zone = Zone.Block2;
                prtObj.status = Status.Modified;
            }
            delete = false;
        }

        if (delete)
            PCScript.RemoveObject(prtObj.id, gameObject.tag);
    }

    /// <summary>
    /// Each flag is -1 to skip that table, 1 to require a live entry there, or any other value to
    /// require the entry to be absent. An entry with a destroyed collider or status Remove counts
    /// as absent. The argument order is Out, Bl, Ins, Ign, so (id, 1, 0, 0, 0) is true only when
    /// the id is live in Outside and absent from the other three.
    /// </summary>
    public virtual bool ObjectInZones(int id_, int Out, int Bl, int Ins, int Ign)
    {
        iZone zoneObject = null;

        if (Ins != -1)
        { //Inside zone
            zoneObject = InsideZone[id_]  as iZone;
            if (Ins == 1)
            {
                if (zoneObject == null || !zoneObject.@object || zoneObject.status == Status.Remove)
                    return false;
            }
            else
            {
                if (zoneObject != null && zoneObject.@object && zoneObject.status != Status.Remove)
                    return false;
            }
        }

        if (Out != -1)
        { //Outside zone
            zoneObject = OutsideZone[id_] as iZone;
            if (Out == 1)
            {
                if (zoneObject == null || !zoneObject.@object || zoneObject.status == Status.Remove)
                    return false;
            }
            else
            {
                if (zoneObject != null && zoneObject.@object && zoneObject.status != Status.Remove)
                    return false;
            }
        }

        if (Ign != -1)
        { //Ignore zone
            zoneObject = IgnoreZone[id_] as iZone;
            if (Ign == 1)
            {
                if (zoneObject == null || !zoneObject.@object || zoneObject.status == Status.Remove)
                    return false;
            }
            else
            {
                if (zoneObject != null && zoneObject.@object && zoneObject.status != Status.Remove)
                    return false;
            }
        }

        if (Bl != -1)
        { //Blocked zone
            zoneObject = BlockZone[id_] as iZone;
            if (Bl == 1)
            {
                if (zoneObject == null || !zoneObject.@object || zoneObject.status == Status.Remove)
                    return false;
            }
            else
            {
                if (zoneObject != null && zoneObject.@object && zoneObject.status != Status.Remove)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Creates the tables and removal queues before Init, so both exist when FixedUpdate first
    /// runs.
    /// </summary>
    public virtual void Start()
    {
        InsideZone = new Hashtable();
        OutsideZone = new Hashtable();
        IgnoreZone = new Hashtable();
        BlockZone = new Hashtable();
        InsideRem = new UnityScript.Lang.Array();
        OutsideRem = new UnityScript.Lang.Array();
        IgnoreRem = new UnityScript.Lang.Array();
        BlockRem = new UnityScript.Lang.Array();

        Initialized = false;
        Refresh = false;
        Init();
    }

    /// <summary>
    /// Picks portal1_objects when this object is tagged Portal1 and portal2_objects for any other
    /// tag.
    /// </summary>
    public virtual void Init()
    {
        GameObject ctrl = GameObject.FindWithTag("PortalController");
        PCScript = ctrl.GetComponent("PortalColisionController") as PortalColisionController;
		if (gameObject.CompareTag("Portal1"))
			objects = PCScript.portal1_objects;
		else
			objects = PCScript.portal2_objects;
		Initialized = true;
    }

    /// <summary>
    /// Batches all changes reported since the last physics step: classify, drop queued entries,
    /// then let the controller recompute collisions with the updated classification.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (Refresh && Initialized)
        {
            this.RecalculateZones();
            this.CleanUpZones();
			PCScript.RecalculatePortalCollisions();
			Refresh = false;
        }
    }

    /// <summary>
    /// The null checks cover the case where Start never ran and the tables were never created.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (IgnoreZone != null)
            IgnoreZone.Clear();

        if (BlockZone != null)
            BlockZone.Clear();

        if (OutsideZone != null)
            OutsideZone.Clear();

        if (InsideZone != null)
            InsideZone.Clear();

        if (InsideRem != null)
            InsideRem.Clear();

        if (OutsideRem != null)
            OutsideRem.Clear();

        if (IgnoreRem != null)
            IgnoreRem.Clear();

        if (BlockRem != null)
            BlockRem.Clear();

    }
}
