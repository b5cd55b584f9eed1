/*
 * Keeps a unit id in a ReactiveProperty and keeps UserUnit in sync by looking the id up in
 * LocalUser each time the property notifies. Subclasses extend behaviour by overriding UpdateID
 * and DisposeAll.
 */
using UniRx;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
	/// <summary>
	/// ユニット画面全般の独自のModel
	/// </summary>
	public class UnitPageModelBase : System.IDisposable
	{
		public UserUnitModel UserUnit { get; private set; }
		public int UnitID => unitID.Value;
		public int CharacterID => UserUnit.Character.character_id;

        protected ReactiveProperty<int> unitID;

        protected System.IDisposable disposable;

        public UnitPageModelBase(int unitID)
		{
			this.unitID = new ReactiveProperty<int>(unitID);
			this.UserUnit = LocalUser.Instance.FindUnit(unitID);

            // Subscribing to a ReactiveProperty delivers its current value immediately, so
            // UpdateID runs inside this constructor, before any subclass constructor body has run.
            this.disposable = this.unitID.Subscribe(UpdateID);
		}

        public virtual void Update(int unitID)
		{
			// Forcing the notification means that passing the same id still re-fetches UserUnit.
			this.unitID.SetValueAndForceNotify(unitID);
		}

		protected virtual void UpdateID(int id)
        {
            this.UserUnit = LocalUser.Instance.FindUnit(id);
		}
        
        public void Dispose()
        {
            DisposeAll();
        }
        
        /// <summary>
        /// Overrides should call the base so that the id property and its subscription are
        /// released.
        /// </summary>
        protected virtual void DisposeAll()
        {
            unitID?.Dispose();
            disposable?.Dispose();
        }
	}
}
