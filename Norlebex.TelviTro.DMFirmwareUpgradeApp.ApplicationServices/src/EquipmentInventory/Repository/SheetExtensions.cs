/*
 * Lets LINQ run over an NPOI sheet's rows by wrapping the sheet's non-generic row enumerator in an
 * IEnumerable<IRow>.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    using System.Collections;
    using System.Collections.Generic;
    using NPOI.SS.UserModel;

    public static class SheetExtensions
    {
        private class EnumerableEnumeratorAdapter<T> : IEnumerable<T>
        {
            private readonly IEnumerator _enumerator;

            public EnumerableEnumeratorAdapter(IEnumerator enumerator) { _enumerator = enumerator; }

            public IEnumerator<T> GetEnumerator()
            {
                // The wrapped enumerator is shared and never reset, so a second pass over the same
                // Rows() result yields nothing after a full first pass. Call Rows() afresh each
                // time, as the deserializer does.
                while (_enumerator.MoveNext())
                {
                    yield return (T)_enumerator.Current;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        public static IEnumerable<IRow> Rows(this ISheet sheet)
        {
            return new EnumerableEnumeratorAdapter<IRow>(sheet.GetRowEnumerator());
        }
    }
}
