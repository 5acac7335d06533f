/*
 * Reports process memory and garbage collection counts for logging, as formatted strings, or as a
 * plain number for private memory. Each method catches its own exceptions and returns an error
 * string or a zero, so a failure comes back as a value rather than an exception.
 */
using System;
using System.Diagnostics;
using System.Runtime;

namespace Connector.Common.Core
{
    public static class MemoryDiagnostics
    {
        /// <summary>
        /// Equals 1024 * 1024 bytes; e.g. a working set of 52428800 bytes becomes 50.00MB with the
        /// F2 format.
        /// </summary>
        private const double MegabyteSizeInBytes = 1048576.0;

        public static string GetMemoryUsageInfo()
        {
            try
            {
                // GetTotalMemory(false) below reads the count without forcing a collection first;
                // the Process object is disposed after its counters are read.
                using (var process = Process.GetCurrentProcess())
                {
                    // Память, выделенная .NET GC (без учёта неуправляемых выделений)
                    var managedMemory = GC.GetTotalMemory(false) / MegabyteSizeInBytes;
                    
                    // Полный объём используемой физической памяти процесса
                    var workingSet = process.WorkingSet64 / MegabyteSizeInBytes;
                    
                    // Виртуальная память (Не имеет особого смысла. Скорее для профилировщиков)
                    var virtualMemory = process.VirtualMemorySize64 / MegabyteSizeInBytes;
                    
                    // Приватная память процесса (управляемая и неуправляемая)
                    var privateMemory = process.PrivateMemorySize64 / MegabyteSizeInBytes;

                    // The four values come in the order managed|working set|virtual|private, all
                    // in megabytes with two decimals.
                    return $"Использование памяти: {managedMemory:F2}MB|{workingSet:F2}MB|{virtualMemory:F2}MB|{privateMemory:F2}MB.";
                }
            }
            catch (Exception e)
            {
                return "Ошибка при получении информации об использовании памяти: " + e.Message;
            }
        }

        public static double GetPrivateMemorySizeInMb()
        {
            try
            {
                using (var process = Process.GetCurrentProcess())
                {
                    double privateMemory = process.PrivateMemorySize64 / MegabyteSizeInBytes;
                    return privateMemory;
                }
            }
            catch
            {
                // A failure reads as zero, which cannot be told apart from a real zero reading.
                return 0;
            }
        }

        public static string GetGarbageCollectionInfo()
        {
            try
            {
                // Количество сборок мусора для каждой генерации
                int gen0Collections = GC.CollectionCount(0);
                int gen1Collections = GC.CollectionCount(1);
                int gen2Collections = GC.CollectionCount(2);

                // The counts are cumulative since process start for generations 0, 1 and 2, joined
                // by bars.
                return $"Количество операций GC: {gen0Collections}|{gen1Collections}|{gen2Collections}.";
            }
            catch (Exception e)
            {
                return "Ошибка при получении информации о количестве операций GC: " + e.Message;
            }
        }
    }
}
