using System;

namespace Plugin.Sdk.Wpf
{
    /// <summary>
    /// Without the empty onError handler, Subscribe would rethrow the command's failure.
    /// </summary>
    public static class ObservableRunExtensions
    {
        /// <summary>
        /// Запускает и не ждёт; ошибка остаётся в ThrownExceptions команды
        /// </summary>
        public static void RunAsync<T>(this IObservable<T> source) => source.Subscribe(_ => { }, _ => { });
    }
}
