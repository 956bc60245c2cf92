/*
 * Copies values between types by property name through a compiled expression tree. For each
 * writable TOut property that has a TIn property of the same name, the lambda assigns that value
 * into a new TOut. The lambda is built once per TIn/TOut pair, when the generic class is first
 * used, and kept in a static field, so Trans only invokes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
namespace ElroLia.Model
{
    public static class TransClass<TIn, TOut>
    {
        private static readonly Func<TIn, TOut> cache = GetFunc();

        private static Func<TIn, TOut> GetFunc()
        {
            ParameterExpression parameterExpression = Expression.Parameter(typeof(TIn), "p");
            List<MemberBinding> memberBindingList = new List<MemberBinding>();
            foreach (var item in typeof(TOut).GetProperties())
            {
                // Matching is by name only; a same-named property of a different type makes
                // Expression.Bind throw, which surfaces as a type initializer exception.
                if (!item.CanWrite || typeof(TIn).GetProperty(item.Name) == null)
                    continue;

                MemberExpression property = Expression.Property(parameterExpression, typeof(TIn).GetProperty(item.Name));
                MemberBinding memberBinding = Expression.Bind(item, property);
                memberBindingList.Add(memberBinding);
            }
            var memberInitExpression = Expression.MemberInit(Expression.New(typeof(TOut)), memberBindingList.ToArray());
            Expression<Func<TIn, TOut>> lambda = Expression.Lambda<Func<TIn, TOut>>(memberInitExpression, new ParameterExpression[] { parameterExpression });
            return lambda.Compile();
        }

        public static TOut Trans(TIn tIn)
        {
            return cache(tIn);
        }
    }
}
