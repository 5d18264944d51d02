using System;
using System.Collections.Generic;

namespace NavMeshPlus.Plugin
{
    /// <summary>
    ///     Структура, представляющая двумераную точку (координаты на сетке).
    /// </summary>
    public struct Point
    {
        /// <summary>
        /// Coordinates are 16-bit. Int arguments and sums are truncated to short without any range
        /// check.
        /// </summary>
        public short x, y;

        public Point(int x, int y)
        {
            this.x = (short)x;
            this.y = (short)y;
        }

        public Point(short x, short y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        ///     Возвращает квадрат длины вектора, представляемого данной точкой.
        /// </summary>
        public int sqrtMagnitude { get { return x * x + y * y; } }

        /// <summary>
        ///     Возвращает длину вектора, представляемого данной точкой.
        /// </summary>
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        /// <summary>
        ///     Сравнивает данную точку с объектом.
        /// </summary>
        /// <param name='obj'>Объект</param>
        public override bool Equals(object obj)
        {
            return obj is Point && this == (Point)obj;
        }


        /// <summary>
        ///     Возвращает хеш кода данного объекта.
        /// </summary>        
        public override int GetHashCode()
        {
            // Symmetric hash: (3,5) and (5,3) both hash to 6, and every point with x == y hashes
            // to 0.
            return x ^ y;
        }

        /// <summary>
        ///     Возвращает строковое представление точки.
        /// </summary>
        public override string ToString()
        {
            return String.Format("({0}, {1})", x, y);
        }

        #region Operators

        /// <summary>
        ///     Возвращает сумму двух точек.
        /// </summary>
        /// <param name='lhs'>Левая точка</param>
        /// <param name='rhs'>Правая точка</param>
        public static Point operator +(Point lhs, Point rhs)
        {
            return new Point(lhs.x + rhs.x, lhs.y + rhs.y);
        }

        /// <summary>
        ///     Возвращает разность двух точек.
        /// </summary>
        /// <param name='lhs'>Левая точка</param>
        /// <param name='rhs'>Правая точка</param>        
        public static Point operator -(Point lhs, Point rhs)
        {
            return new Point(lhs.x - rhs.x, lhs.y - rhs.y);
        }

        /// <summary>
        ///     Проверяет равенство двух точек.
        /// </summary>
        /// <param name='lhs'>Левая точка</param>
        /// <param name='rhs'>Правая точка</param>        
        public static bool operator ==(Point lhs, Point rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y;
        }

        /// <summary>
        ///     Проверяет неравенство двух точек.
        /// </summary>
        /// <param name='lhs'>Левая точка</param>
        /// <param name='rhs'>Правая точка</param> 
        public static bool operator !=(Point lhs, Point rhs)
        {
            return lhs.x != rhs.x || lhs.y != rhs.y;
        }

        #endregion
    }


    /// <summary>
    ///     Класс, описывающий растеризацию отрезка (DDA) для двумерной сетки.
    /// </summary>
    public static class DDALine
    {
        /// <summary>
        ///     Возвращает последовательность точек, входящих в отрезок.
        /// </summary>
        /// <param name='beg'>Начало отрезка</param>
        /// <param name='end'>Конец отрезка</param>
        public static IEnumerable<Point> Rasterize(Point beg, Point end)
        {
            // Walks the major axis one cell per step. The start point is never yielded, but the
            // end point is. If beg equals end, nothing is yielded.
            int dx = end.x - beg.x;
            int dy = end.y - beg.y;
            var next = beg;
            // Ties go to the x branch. Because the loop exits on x == end.x, dx = 0 always means
            // dy = 0 here, so the division below is never reached with dx = 0.
            if (Abs(dx) >= Abs(dy))
            {
                short xinc = (short)(dx > 0 ? 1 : -1);
                double y = beg.y;
                // The slope per step in the minor axis. For example, dx = 4 and dy = 2 gives yinc
                // = 0.5, so y becomes 0.5, 1.0, 1.5, 2.0 and rounds to 1, 1, 2, 2.
                double yinc = ((double)dy / dx) * xinc;
                while (next.x != end.x)
                {
                    next.x += xinc;
                    y += yinc;
                    next.y = Round(y);
                    yield return next;
                }
            }
            else
            {
                short yinc = (short)(dy > 0 ? 1 : -1);
                double x = beg.x;
                double xinc = ((double)dx / dy) * yinc;
                while (next.y != end.y)
                {
                    x += xinc;
                    next.y += yinc;
                    next.x = Round(x);
                    yield return next;
                }
            }
        }

        private static float Abs(float v)
        {
            return v >= 0 ? v : -v;
        }

        private static int Abs(int v)
        {
            return v >= 0 ? v : -v;
        }

        /// <summary>
        /// Adds 0.5 and then takes the floor, so halves round upward and negative values round
        /// correctly: -1.7 becomes -2.
        /// </summary>
        private static short Round(double d)
        {
            return (short)Math.Floor(d + 0.5);
        }
        
    }
}
