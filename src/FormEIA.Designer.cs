namespace FormEIA
{
	public partial class FormEIA
	{
		private void InitializeComponent()
		{
		}
	}
}
