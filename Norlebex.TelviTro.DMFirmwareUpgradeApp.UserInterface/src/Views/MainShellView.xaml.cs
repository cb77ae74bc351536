using System.Windows;
using System.Windows.Controls;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
    /// <summary>
    /// Interaction logic for MainShellView.xaml
    /// </summary>
	public partial class MainShellView : UserControl
	{
		#region Fields

		/// <summary>
		/// Layout size of the main grid; larger windows scale the grid up instead of stretching it.
		/// </summary>
		const double MaxWindowWidth = 1128;
		const double MaxWindowHeight = 776;

		#endregion

		/// <summary>
		/// Leaves DataContext null.
		/// </summary>
		public MainShellView() : this(null)
		{
		}
		public MainShellView(IMainShellViewModel viewModel)
		{
			// Set before InitializeComponent so bindings see the view model on their first
			// evaluation.
			DataContext = viewModel;
            InitializeComponent();
        }

		/// <summary>
		/// Metodo executado quando o tamanho da janela é alterado
		/// </summary>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);

			ScaleSize(sizeInfo.NewSize);
		}


		/// <summary>
		/// Adequa o tamanho do main content caso a tela seja maior que o tamanho definido MaxWindowHeight e MaxWindowWidth
		/// </summary>
		/// <param name="size">tamanho para ser utilizado na adequacao</param>
		private void ScaleSize(Size size)
		{
			//define novo tamanho para adequar a Tela
			Size newSize = new Size(size.Width, size.Height);
			// Stays 1 unless both width and height exceed the maximum; then the grid simply takes
			// the window size.
			double scale = 1;

			//verifica se o tamanho da tela excede o maximo definido para a grid
			if (size.Width > MaxWindowWidth && size.Height > MaxWindowHeight)
			{
				// Example: a 2256 x 1164 window gives scaleRatioX 2 and scaleRatioY 1.5.
				double widthHeightRelation = size.Width / size.Height;

				double scaleRatioX = size.Width / MaxWindowWidth;
				double scaleRatioY = size.Height / MaxWindowHeight;


				//adequa o tamanho da tela a relacao de tela
				if (scaleRatioX > scaleRatioY)
				{
					// For 2256 x 1164 the grid becomes 1504 x 776 and is scaled by 1.5 back to
					// 2256 x 1164, keeping the window's aspect ratio.
					newSize.Width = MaxWindowHeight * widthHeightRelation;
					newSize.Height = MaxWindowHeight;

					//define a escala a ser utilizada
					scale = scaleRatioY;
				}
				else
				{
					// The narrower ratio wins, so the scaled grid never exceeds the window in
					// either direction.
					newSize.Width = MaxWindowWidth;
					newSize.Height = MaxWindowWidth / widthHeightRelation;

					//define a escala a ser utilizada
					scale = scaleRatioX;
				}
			}

			//grid adequa seu tamanho
			mainGrid.Width = newSize.Width;
			mainGrid.Height = newSize.Height;

			//redimensiona a grid com base na relacao de tela gerada
			scaleTransform.ScaleX = scale;
			scaleTransform.ScaleY = scale;
		}        
    }
}
