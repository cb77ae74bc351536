/*
 * Describes a worksheet's column layout as a list of ColumnProjections. Standard is built once
 * from property expressions on IInventoryItem. Each expression supplies the column name (its
 * property name), the projection type (its property type) and the column index (its position in
 * the list). RequiredColumnDisplayNames is derived from Standard, and CreateNonStandard wraps
 * whatever columns the deserializer detected in a file.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using General.Core;
    using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;

    public class SheetProjection : ISheetDescriptor
    {
        public static readonly SheetProjection Standard = new SheetProjection(StandardColumns.ToArray());

        /// <summary>
        /// A lazy Select over Standard, re-run on each enumeration. It finds Standard already set
        /// because static field initializers run in textual order.
        /// </summary>
        public static readonly IEnumerable<string> RequiredColumnDisplayNames =
            Standard.ColumnProjections.Select(p => p.ColumnDisplayName);

        private readonly IList<ColumnProjection> _columnProjections;

        private SheetProjection(params ColumnProjection[] columnProjections)
        {
            _columnProjections = columnProjections;
        }

        public static SheetProjection CreateNonStandard(IEnumerable<ColumnProjection> columnProjections)
        {
            return new SheetProjection(columnProjections.ToArray());
        }

        public IEnumerable<IColumnDescriptor> ColumnDescriptors => _columnProjections;

        /// <summary>
        /// Sorted by index on every call, so callers see columns in sheet order whatever order they
        /// were detected in.
        /// </summary>
        public IEnumerable<ColumnProjection> ColumnProjections => _columnProjections.OrderBy(p => p.ColumnIndex);

        /// <summary>
        /// The order of this list fixes the standard column indices, 0 for DeviceType through 12
        /// for Notes.
        /// </summary>
        private static IEnumerable<ColumnProjection> StandardColumns => CreateColumnProjections(
                i => i.DeviceType,
                i => i.SerialNumber,
                i => i.FirmwareVersion,
                i => i.DisplayName,
                i => i.ClientName,
                i => i.ClientFirstName,
                i => i.Side,
                i => i.Teacher,
                i => i.School,
                i => i.PurchaseDate,
                i => i.WarrantyDate,
                i => i.TrackingNumber,
                i => i.Notes
            );

        private static IEnumerable<ColumnProjection> CreateColumnProjections(
            params Expression<Func<IInventoryItem, object>>[] propertyExpressions)
        {
            // Select's index overload passes each expression's position as the column index. For
            // example, PurchaseDate, the tenth entry, gets index 9.
            return propertyExpressions.Select(CreateColumnProjection);
        }

        private static ColumnProjection CreateColumnProjection(Expression<Func<IInventoryItem, object>> expr, int index)
        {
            var memberExpression = DiscriminateMemberExpression(expr);
            string fieldName = memberExpression.Member.Name;

            Guard.AssertIsTrue(memberExpression.Member is PropertyInfo);
            var projectionType = ((PropertyInfo)memberExpression.Member).PropertyType.ToProjectionType();

            return ColumnProjection.CreateStandard(index, fieldName, projectionType, expr.Compile());
        }

        private static MemberExpression DiscriminateMemberExpression(Expression<Func<IInventoryItem, object>> expr)
        {
            // A value-type property is boxed to object, so its body is a Convert node wrapping the
            // member access. A reference-type property gives the member access directly. Any other
            // body shape is rejected.
            if (expr.Body.NodeType == ExpressionType.Convert)
            {
                var unary = (UnaryExpression)expr.Body;
                return (MemberExpression)unary.Operand;
            }
            else if (expr.Body.NodeType == ExpressionType.MemberAccess)
            {
                return (MemberExpression)expr.Body;
            }
            throw new InvalidOperationException("Cannot convert expression to MemberExpression");
        }
    }
}
