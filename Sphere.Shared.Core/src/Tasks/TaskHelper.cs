using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Sphere.Shared.Core.Tasks
{
	/// <summary>
	/// Класс-помощник для работы с задачами
	/// </summary>
	[PublicAPI]
	[ExcludeFromCodeCoverage]
	public static class TaskHelper
	{
		/// <summary>
		/// Выполненная задача. Остается для сохранения совместимости. Используйте <see cref="Task.CompletedTask"/>
		/// </summary>
		[System.Obsolete("Use Task.CompletedTask")]
		public static readonly Task Completed = Task.CompletedTask;
	}
}
