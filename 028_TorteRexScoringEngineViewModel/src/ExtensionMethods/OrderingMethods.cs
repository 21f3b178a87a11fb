/*
 * Extension methods that choose ascending or descending order from a SortType, so callers chain
 * one call instead of branching. Any SortType other than Descending sorts ascending.
 * OrderBySortType wraps the sequence with AsQueryable, which returns an IOrderedQueryable that
 * ThenBySortType can extend with secondary keys.
 */
using TorteRex.TimingEngine.Enums;
using System.Linq.Expressions;

namespace TorteRex.ScoringEngine.ViewModel.ExtensionMethods
{
    public static class OrderingMethods
    {
        public static IOrderedQueryable<TSource> OrderBySortType<TSource, TKey>(this IEnumerable<TSource> source, Expression<Func<TSource, TKey>> keySelector, SortType sortType)
        {
            return sortType != SortType.Descending 
                ? source.AsQueryable().OrderBy(keySelector)
                : source.AsQueryable().OrderByDescending(keySelector);
        }

        public static IOrderedQueryable<TSource> ThenBySortType<TSource, TKey>(this IOrderedQueryable<TSource> source, Expression<Func<TSource, TKey>> keySelector, SortType sortType)
        {
            return sortType != SortType.Descending
                ? source.ThenBy(keySelector)
                : source.ThenByDescending(keySelector);
        }
    }
}
