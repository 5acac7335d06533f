namespace CourierPlatform.Settings.Migration.Versions.V11
{
	/// <summary>
	/// Xml-Объект Настройки факторинга
	/// </summary>
	[System.Serializable]
	public class CourierFactoring
	{
		/// <summary>
		/// Разрешить сохранение факторингов в папку
		/// </summary>
		public bool Enabled { get; set; }

		/// <summary>
		/// Включает сохранение факторингов в текстовом формате
		/// </summary>
		public bool EnableUseTextFormat { get; set; }

		/// <summary>
		/// Папка, куда сохранять факторинги
		/// </summary>
		public string Folder { get; set; }
	}
}
