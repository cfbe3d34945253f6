/*
 * Grid row proxy for a status description that carries an address and a fixed direction. The
 * Parent setter accepts only descriptions with the same direction, or null. Replacing the proxy by
 * another one also takes over that proxy's direction and reports it as a change.
 */
using BosMon.Data.Descriptions;

/// <summary>
/// Für die Darstellung der Beschreibungen in der Datagridtabelle.
/// </summary>
internal sealed class StatusDescriptionProxy : DescriptionProxy<StatusDescription>
{
	//==============================================================================================
	// CONSTRUCTORS
	//==============================================================================================

	public StatusDescriptionProxy(string address, StatusDescription.DIRECTION direction) : base(address)
	{
		this.direction = direction;
	}

	//==============================================================================================
	// FIELD VALUES
	//==============================================================================================


	public override StatusDescription Parent
	{
		get
		{
			return base.Parent;
		}
		set
		{
			// A null parent is always accepted, while a non-null one must share this proxy's
			// direction, otherwise BosMonInternalException is thrown.
			if(value != null && value.Direction != direction)
				throw new BosMon.Exceptions.BosMonInternalException("Unterschiedliche Richtungen.");
			
			base.Parent = value;
		}
	}


	//==============================================================================================
	// METHODS
	//==============================================================================================

	protected override bool InternalReplaceBy(IDescription item)
	{
		bool ret = base.InternalReplaceBy(item);
		// The cast throws InvalidCastException if item is not a StatusDescriptionProxy.
		var v = (StatusDescriptionProxy)item;

		// A direction change counts as a modification even when the base replacement reported
		// none.
		if (this.direction != v.direction)
		{
			this.direction = v.direction;
			ret |= true;
		}

		return ret;
	}

	// Zusätzliche Eigenschaften.

	public StatusDescription.DIRECTION GetDirection()
	{
		return this.direction;
	}

	//==============================================================================================
	// FIELD VALUES
	//==============================================================================================

	private StatusDescription.DIRECTION direction;
}
