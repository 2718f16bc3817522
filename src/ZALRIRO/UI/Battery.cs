/*
 * Shows a battery icon for a BatteryState, choosing one of four images by charge level from a
 * static table built once. SetState and SetVisible may be called from any thread; off the UI
 * thread they re-post themselves with BeginInvoke, so the change is applied later and
 * asynchronously.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Melvinor.Protocols.AT.Struct;

using ZALRIRO.UI.Properties;

namespace ZALRIRO.UI {
	public class Battery : UserControl {
		#region Privates

		private const int FULLY_CHARGED = 100;
		private const int PARTIALLY_DISCHARGED = 60;
		private const int ALMOST_COMPLETLY_DISCHARGERD = 20;
		private const int COMPLETLY_DISCHARGERD = 0;
		private delegate void SetStateDelegate ( BatteryState batteryState );
		private delegate void SetVisibleDelegate ( bool isVisible );
		/// <summary>
		/// Keyed by state, then by the level constant that names the image; Discharging shares the
		/// Battery inner dictionary, so both states show the same icons.
		/// </summary>
		private static Dictionary<BatteryState.StateEnum, Dictionary<int, Image>> _icons;
		private System.ComponentModel.IContainer components;

		#endregion Privates

		#region Constructor

		static Battery () {
			_icons = new Dictionary<BatteryState.StateEnum, Dictionary<int, Image>> ();

			_icons.Add ( BatteryState.StateEnum.Battery, new Dictionary<int, Image> () );
			_icons[BatteryState.StateEnum.Battery].Add ( COMPLETLY_DISCHARGERD, Resources.status_battery_04 );
			_icons[BatteryState.StateEnum.Battery].Add ( ALMOST_COMPLETLY_DISCHARGERD, Resources.status_battery_03 );
			_icons[BatteryState.StateEnum.Battery].Add ( PARTIALLY_DISCHARGED, Resources.status_battery_02 );
			_icons[BatteryState.StateEnum.Battery].Add ( FULLY_CHARGED, Resources.status_battery_01 );
			_icons.Add ( BatteryState.StateEnum.Discharging, _icons[BatteryState.StateEnum.Battery] );

			_icons.Add ( BatteryState.StateEnum.Charging, new Dictionary<int, Image> () );
			_icons[BatteryState.StateEnum.Charging].Add ( COMPLETLY_DISCHARGERD, Resources.status_batterycharge_01 );
			_icons[BatteryState.StateEnum.Charging].Add ( ALMOST_COMPLETLY_DISCHARGERD, Resources.status_batterycharge_02 );
			_icons[BatteryState.StateEnum.Charging].Add ( PARTIALLY_DISCHARGED, Resources.status_batterycharge_03 );
			_icons[BatteryState.StateEnum.Charging].Add ( FULLY_CHARGED, Resources.status_batterycharge_04 );
		}

		public Battery () {
			InitializeComponent ();

			// Shows the full, non-charging icon until the first SetState.
			BackgroundImage = _icons[BatteryState.StateEnum.Battery][FULLY_CHARGED];
		}

		#endregion Constructor

		#region Public methods

		public void SetState ( BatteryState batteryState ) {
			if ( InvokeRequired ) {
				// Returns at once; the state is applied when the UI thread runs the posted call.
				BeginInvoke ( new SetStateDelegate ( SetState ), new object[] { batteryState } );

				return;
			}

			// Value above 60 gives the full icon, above 20 up to 60 the 60 icon, above 10 up to 20
			// the 20 icon, and anything lower the 0 icon; for example, 15 fails the first two
			// tests and passes the third, so the 20 image is used. Only Battery, Discharging and
			// Charging have tables, so any other State makes the lookup throw
			// KeyNotFoundException.
			if ( batteryState.Value > PARTIALLY_DISCHARGED ) {
				BackgroundImage = _icons[batteryState.State][FULLY_CHARGED];
			}
			else if ( batteryState.Value > ALMOST_COMPLETLY_DISCHARGERD ) {
				BackgroundImage = _icons[batteryState.State][PARTIALLY_DISCHARGED];
			}
			else if ( batteryState.Value > 10 ) {
				BackgroundImage = _icons[batteryState.State][ALMOST_COMPLETLY_DISCHARGERD];
			}
			else {
				BackgroundImage = _icons[batteryState.State][COMPLETLY_DISCHARGERD];
			}
		}

		/// <summary>
		/// Sets the visible flag of this control.
		/// </summary>
		/// <param name="isVisible">Whether this control should be visible or not.</param>
		public void SetVisible ( bool isVisible ) {
			if ( InvokeRequired ) {
				BeginInvoke ( new SetVisibleDelegate ( SetVisible ), new object[] { isVisible } );

				return;
			}
			Visible = isVisible;
		}

		#endregion Public methods

		#region Component Designer generated code

		protected override void Dispose ( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose ();
			}
			base.Dispose ( disposing );
		}

		private void InitializeComponent () {
			this.SuspendLayout ();
			this.AutoScaleDimensions = new SizeF ( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.Transparent;
			this.Name = "Battery";
			this.Size = new Size ( 25, 14 );
			this.ResumeLayout ( false );
		}

		#endregion Component Designer generated code
	}
}
