using System.IO;

namespace MechanicaMundi;

public static class GLog
{
    private static string _logFolderPath;
    
    /// <summary>
    /// Инициализация: удаляет папку если существует и создает заново
    /// </summary>
    public static void Initialize(string logFolder)
    {
        _logFolderPath = logFolder;
        
        // Удаляем папку если существует
        if (Directory.Exists(logFolder))
        {
            Directory.Delete(logFolder, true);
        }
        
        // Создаем папку заново
        Directory.CreateDirectory(logFolder);
    }
    
    /// <summary>
    /// Запись сообщения в лог-файл
    /// </summary>
    public static void Write(string message, string logName = null)
    {
        // Определяем имя файла
        string fileName = "gLog.txt";
        if (!string.IsNullOrEmpty(logName))
        {
            fileName = logName + ".txt";
        }
        
        // Полный путь к файлу
        string fullPath = Path.Combine(_logFolderPath, fileName);
        
        // Запись сообщения (добавление в конец файла)
        using (StreamWriter writer = new StreamWriter(fullPath, append: true))
        {
            writer.WriteLine(message);
        }
    }
    
}
