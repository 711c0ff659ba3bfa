/*
 * A content view exposing a bindable InstallationBattery through Value, so bindings can supply a
 * battery; its layout comes from the compiled XAML loaded in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WeldeBex.Models;

namespace WeldeBex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatteryImage : ContentView
	{
		/// <summary>
		/// Registered under the name "Value" with no default given, so Value reads null until it is
		/// set or bound.
		/// </summary>
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(
		  "Value",
		  typeof(InstallationBattery),
		  typeof(InstallationBattery)
		);

		public InstallationBattery Value
		{
			get
			{
				return (InstallationBattery)GetValue(ValueProperty);
			}

			set
			{
				SetValue(ValueProperty, value);
			}
		}

		public BatteryImage()
		{
			InitializeComponent();
		}
	}
}
