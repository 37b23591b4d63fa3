namespace TelroRel
{
   public enum Severity
   {
      INFORMATION = 0x00000000,
      WARNING = 0x00000001,
      ERROR = 0x00000002,
      /// <summary>
      /// No explicit value, so this takes the next one after ERROR, which is 3.
      /// </summary>
      FATALERROR
   }
}
