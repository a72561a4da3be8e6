namespace Spine {
	public interface IConstraint : IUpdatable {
		/// <summary>
		/// Order decides when this constraint runs relative to others.
		/// </summary>
		int Order { get; }
	}

	public interface IUpdatable {
		/* Updates the object for a new frame. */
		void Update ();
	}
}
