namespace Quasania.Core.Helpers;


using Quasania.Core.DataProviders.Utility;

/// <summary>
/// Keeps restored windows reachable when a saved position lies on a monitor that is no longer
/// present.
/// </summary>
public static class WindowHelper
{
	/// <summary>
	/// Проверяет позицию окна и корректирует её при необходимости
	/// </summary>
	/// <param name="x">Координата X</param>
	/// <param name="y">Координата Y</param>
	/// <param name="width">Ширина окна</param>
	/// <param name="height">Высота окна</param>
	/// <returns>Скорректированные координаты (x, y)</returns>
	public static (double x, double y) ValidateAndAdjustWindowPosition(double x, double y, double width, double height)
	{
		// Проверяем, доступно ли окно на каком-либо мониторе
		bool isWindowOnAnyScreen = IsWindowOnAnyScreen(x, y, width, height);

		// Если окно недоступно, позиционируем в левый верхний угол основного монитора
		if (!isWindowOnAnyScreen)
		{
			// Only the position is reset; size is kept even if it exceeds the primary working
			// area.
			var primaryScreen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			x = primaryScreen.Left;
			y = primaryScreen.Top;
		}

		return (x, y);
	}


	/// <summary>
	/// Проверяет, находится ли окно хотя бы частично на экране
	/// </summary>
	/// <param name="x">Координата X</param>
	/// <param name="y">Координата Y</param>
	/// <param name="width">Ширина окна</param>
	/// <param name="height">Высота окна</param>
	/// <returns>True, если окно находится хотя бы частично на каком-либо экране</returns>
	public static bool IsWindowOnAnyScreen(double x, double y, double width, double height)
	{
		// Создаем прямоугольник окна
		var windowRect = new System.Drawing.Rectangle((int)x, (int)y, (int)width, (int)height);

		// Проверяем пересечение с каждым экраном
		foreach (var screen in System.Windows.Forms.Screen.AllScreens)
		{
			var screenRect = screen.WorkingArea;

			// Проверяем, пересекаются ли прямоугольники
			if (screenRect.IntersectsWith(windowRect))
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Возвращает координаты левого верхнего угла основного монитора
	/// </summary>
	/// <param name="width">Ширина окна</param>
	/// <param name="height">Высота окна</param>
	/// <returns>Скорректированные координаты (primaryX, primaryY)</returns>
	private static (double primaryX, double primaryY) AdjustForMultipleMonitors(
	double width, double height)
	{
		// Позиционируем окно в левый верхний угол основного монитора
		var primaryScreen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
		var primaryX = primaryScreen.Left;
		var primaryY = primaryScreen.Top;

		return (primaryX, primaryY);
	}

	/// <summary>
	/// Позиционирует окно в левый верхний угол указанного монитора
	/// </summary>
	/// <param name="monitorIndex">Индекс экрана</param>
	/// <param name="width">Ширина окна</param>
	/// <param name="height">Высота окна</param>
	/// <returns>Координаты окна</returns>
	public static (double x, double y) AdjustToSpecificMonitorTopLeft(int monitorIndex, double width, double height)
	{
		// An index outside the screen list falls back to the primary monitor's top left.
		var screens = System.Windows.Forms.Screen.AllScreens;
		if (monitorIndex >= 0 && monitorIndex < screens.Length)
		{
			var screen = screens[monitorIndex].WorkingArea;
			return (screen.Left, screen.Top);
		}

		// Стандартное поведение, если монитор недоступен
		return AdjustForMultipleMonitors(width, height);
	}

	/// <summary>
	/// Получает информацию о всех мониторах
	/// </summary>
	/// <returns>Информация об экранах</returns>
	public static string GetScreensInfo()
	{
		// AllScreens is queried anew each time; monitors may change between the count and the
		// loop.
		var result = $"Количество экранов: {System.Windows.Forms.Screen.AllScreens.Length}\r\n";

		for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
		{
			var screen = System.Windows.Forms.Screen.AllScreens[i];
			var workingArea = screen.WorkingArea;
			result += $"Монитор {i}: {screen.DeviceName}, " +
					 $"Рабочая область: X={workingArea.Left}, Y={workingArea.Top}, " +
					 $"Right={workingArea.Right}, Bottom={workingArea.Bottom}, " +
					 $"Основной={screen.Primary}\r\n";
		}

		return result;
	}
}
