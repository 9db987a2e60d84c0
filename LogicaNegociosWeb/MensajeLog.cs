using System.Diagnostics;

namespace Registro_EventLog
{
    /// <summary>
    /// Escribe mensajes en el registro de eventos del sistema bajo el origen indicado.
    /// </summary>
    public class MensajeLog
    {
        public enum EventLogEntryType
        {
            Information = System.Diagnostics.EventLogEntryType.Information
        }

        public static void Mensaje(string origen, string texto, EventLogEntryType tipo)
        {
            if (!EventLog.SourceExists(origen))
                EventLog.CreateEventSource(origen, "Application");
            EventLog.WriteEntry(origen, texto, (System.Diagnostics.EventLogEntryType)tipo);
        }
    }
}
