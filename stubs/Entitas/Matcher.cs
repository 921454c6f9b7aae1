// Stand-in for Entitas: matchers select entities by the components they hold (all of, any of,
// none of); triggers pair a matcher with the group event a collector listens for.
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    public class Matcher<TEntity> : IAllOfMatcher<TEntity> where TEntity : class, IEntity
    {
        int[] _indices;
        int[] _allOfIndices;
        int[] _anyOfIndices;
        int[] _noneOfIndices;

        public string[] componentNames { get; set; }

        Matcher()
        {
        }

        public int[] indices
        {
            get
            {
                if (_indices == null)
                {
                    _indices = concat(_allOfIndices, _anyOfIndices, _noneOfIndices);
                }
                return _indices;
            }
        }

        public static IAllOfMatcher<TEntity> AllOf(params int[] indices)
        {
            var matcher = new Matcher<TEntity>();
            matcher._allOfIndices = distinct(indices);
            return matcher;
        }

        public static IAllOfMatcher<TEntity> AllOf(params IMatcher<TEntity>[] matchers)
        {
            var matcher = (Matcher<TEntity>)AllOf(mergeIndices(matchers));
            matcher.componentNames = namesOf(matchers);
            return matcher;
        }

        public static IAnyOfMatcher<TEntity> AnyOf(params int[] indices)
        {
            var matcher = new Matcher<TEntity>();
            matcher._anyOfIndices = distinct(indices);
            return matcher;
        }

        public static IAnyOfMatcher<TEntity> AnyOf(params IMatcher<TEntity>[] matchers)
        {
            var matcher = (Matcher<TEntity>)AnyOf(mergeIndices(matchers));
            matcher.componentNames = namesOf(matchers);
            return matcher;
        }

        IAnyOfMatcher<TEntity> IAllOfMatcher<TEntity>.AnyOf(params int[] indices)
        {
            _anyOfIndices = distinct(indices);
            _indices = null;
            return this;
        }

        IAnyOfMatcher<TEntity> IAllOfMatcher<TEntity>.AnyOf(params IMatcher<TEntity>[] matchers)
        {
            return ((IAllOfMatcher<TEntity>)this).AnyOf(mergeIndices(matchers));
        }

        public IMatcher<TEntity> NoneOf(params int[] indices)
        {
            _noneOfIndices = distinct(indices);
            _indices = null;
            return this;
        }

        public IMatcher<TEntity> NoneOf(params IMatcher<TEntity>[] matchers)
        {
            return NoneOf(mergeIndices(matchers));
        }

        public bool Matches(TEntity entity)
        {
            return (_allOfIndices == null || entity.HasComponents(_allOfIndices))
                && (_anyOfIndices == null || entity.HasAnyComponent(_anyOfIndices))
                && (_noneOfIndices == null || !entity.HasAnyComponent(_noneOfIndices));
        }

        public override bool Equals(object obj)
        {
            var matcher = obj as Matcher<TEntity>;
            return matcher != null
                && same(_allOfIndices, matcher._allOfIndices)
                && same(_anyOfIndices, matcher._anyOfIndices)
                && same(_noneOfIndices, matcher._noneOfIndices);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 31 + hashOf(_allOfIndices);
            hash = hash * 31 + hashOf(_anyOfIndices);
            return hash * 31 + hashOf(_noneOfIndices);
        }

        public override string ToString()
        {
            return part("AllOf", _allOfIndices) + part("AnyOf", _anyOfIndices) + part("NoneOf", _noneOfIndices);
        }

        string part(string name, int[] idx)
        {
            if (idx == null)
            {
                return "";
            }
            var names = idx.Select(i => componentNames != null && componentNames.Length > i ? componentNames[i] : i.ToString());
            return name + "(" + string.Join(", ", names) + ")";
        }

        static int[] mergeIndices(IMatcher<TEntity>[] matchers)
        {
            // Every index of each matcher is taken. Entitas instead throws a MatcherException when
            // a matcher passed to AllOf, AnyOf or NoneOf holds more than one index. So with a
            // matcher m on indices 1 and 2, AllOf(m) in this stub gives a matcher on both 1 and 2
            // rather than throwing.
            return matchers.SelectMany(m => m.indices).ToArray();
        }

        static string[] namesOf(IMatcher<TEntity>[] matchers)
        {
            foreach (var m in matchers)
            {
                var matcher = m as Matcher<TEntity>;
                if (matcher != null && matcher.componentNames != null)
                {
                    return matcher.componentNames;
                }
            }
            return null;
        }

        static int[] distinct(int[] indices)
        {
            return indices.Distinct().OrderBy(i => i).ToArray();
        }

        static int[] concat(params int[][] parts)
        {
            var all = new List<int>();
            foreach (var p in parts)
            {
                if (p != null)
                {
                    all.AddRange(p);
                }
            }
            return distinct(all.ToArray());
        }

        static bool same(int[] a, int[] b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return a.SequenceEqual(b);
        }

        static int hashOf(int[] a)
        {
            int hash = a == null ? 0 : 1;
            if (a != null)
            {
                foreach (var i in a)
                {
                    hash = hash * 23 + i;
                }
            }
            return hash;
        }
    }

    public struct TriggerOnEvent<TEntity> where TEntity : class, IEntity
    {
        public readonly IMatcher<TEntity> matcher;
        public readonly GroupEvent groupEvent;

        public TriggerOnEvent(IMatcher<TEntity> matcher, GroupEvent groupEvent)
        {
            this.matcher = matcher;
            this.groupEvent = groupEvent;
        }
    }

    public static class TriggerOnEventMatcherExtension
    {
        public static TriggerOnEvent<TEntity> Added<TEntity>(this IMatcher<TEntity> matcher) where TEntity : class, IEntity
        {
            return new TriggerOnEvent<TEntity>(matcher, GroupEvent.Added);
        }

        public static TriggerOnEvent<TEntity> Removed<TEntity>(this IMatcher<TEntity> matcher) where TEntity : class, IEntity
        {
            return new TriggerOnEvent<TEntity>(matcher, GroupEvent.Removed);
        }

        public static TriggerOnEvent<TEntity> AddedOrRemoved<TEntity>(this IMatcher<TEntity> matcher) where TEntity : class, IEntity
        {
            return new TriggerOnEvent<TEntity>(matcher, GroupEvent.AddedOrRemoved);
        }
    }
}
