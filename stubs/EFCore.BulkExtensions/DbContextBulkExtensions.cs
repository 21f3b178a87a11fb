// Stand-in for the EFCore.BulkExtensions package, which is not served. Only the two calls the
// ScoringEngine model makes are here: BulkInsert and BulkDelete on a DbContext. Both hand the work
// on to EF Core and run inside whatever transaction the caller has begun on the context.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace EFCore.BulkExtensions
{
    public static class DbContextBulkExtensions
    {
        /// <summary>
        /// Keys deleted in one statement; each key is one SQL parameter.
        /// </summary>
        private const int DELETE_CHUNK_SIZE = 500;

        #region Methods

        /// <summary>
        /// Inserts the entities with one SaveChanges, without change detection on every add. The
        /// entities are detached afterwards, as a bulk insert leaves them.
        /// </summary>
        public static void BulkInsert<T>(this DbContext context, IList<T> entities) where T : class
        {
            if (entities == null || entities.Count == 0)
            {
                return;
            }

            bool autoDetectChangesEnabled = context.ChangeTracker.AutoDetectChangesEnabled;
            try
            {
                context.ChangeTracker.AutoDetectChangesEnabled = false;
                context.Set<T>().AddRange(entities);
                context.SaveChanges();
            }
            finally
            {
                context.ChangeTracker.Clear();
                context.ChangeTracker.AutoDetectChangesEnabled = autoDetectChangesEnabled;
            }
        }

        /// <summary>
        /// Deletes the rows whose primary keys the entities hold. Rows already gone are skipped,
        /// and nothing is tracked.
        /// </summary>
        public static void BulkDelete<T>(this DbContext context, IList<T> entities) where T : class
        {
            if (entities == null || entities.Count == 0)
            {
                return;
            }

            IEntityType entityType = context.Model.FindEntityType(typeof(T)) ?? throw new InvalidOperationException(typeof(T).Name + " is not in the model");
            IKey key = entityType.FindPrimaryKey();
            if (key == null || key.Properties.Count != 1)
            {
                throw new NotSupportedException("BulkDelete needs a single-column primary key on " + typeof(T).Name);
            }

            IProperty keyProperty = key.Properties[0];
            typeof(DbContextBulkExtensions)
                .GetMethod(nameof(DeleteByKeys), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .MakeGenericMethod(typeof(T), keyProperty.ClrType)
                .Invoke(null, new object[] { context, keyProperty, entities });
        }

        private static void DeleteByKeys<T, TKey>(DbContext context, IProperty keyProperty, IList<T> entities) where T : class
        {
            IClrPropertyGetter getter = keyProperty.GetGetter();
            List<TKey> keys = entities.Select(entity => (TKey)getter.GetClrValue(entity)).Distinct().ToList();

            for (int i = 0; i < keys.Count; i += DELETE_CHUNK_SIZE)
            {
                List<TKey> chunk = keys.Skip(i).Take(DELETE_CHUNK_SIZE).ToList();

                ParameterExpression row = Expression.Parameter(typeof(T), "row");
                Expression rowKey = Expression.Call(typeof(EF), nameof(EF.Property), new[] { typeof(TKey) }, row, Expression.Constant(keyProperty.Name));
                Expression contains = Expression.Call(typeof(Enumerable), nameof(Enumerable.Contains), new[] { typeof(TKey) }, Expression.Constant(chunk), rowKey);

                context.Set<T>().Where(Expression.Lambda<Func<T, bool>>(contains, row)).ExecuteDelete();
            }
        }

        #endregion
    }
}
