using System;
using System.Collections.Generic;
using MathNet.Spatial.Euclidean;
using MathNet.Spatial.Units;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class GPSMathHelper
    {

        public static (bool intersect, Vector2D? intesection) IsIntersecting(GPSRecordViewModel gpsVehicleGPSRecordViewModelBefore,GPSRecordViewModel gpsVehicleGPSRecordViewModelAfter,double decoderStartLatitude,double decoderStartLongitude,double decoderEndLatitude,double decoderEndLongitude)
        {
            // Timing line end points
            Vector2D A = new Vector2D(decoderStartLatitude, decoderStartLongitude);
            Vector2D B = new Vector2D(decoderEndLatitude, decoderEndLongitude);

            // Vehicle positions before and after
            Vector2D C = new Vector2D(gpsVehicleGPSRecordViewModelBefore.Latitude, gpsVehicleGPSRecordViewModelBefore.Longitude);
            Vector2D D = new Vector2D(gpsVehicleGPSRecordViewModelAfter.Latitude, gpsVehicleGPSRecordViewModelAfter.Longitude);

            // Compute the normals.
            Vector2D r = (B - A).Normalize();
            Vector2D s = (D - C).Normalize();

            Vector2D n1 = new Vector2D(-r.Y, r.X);   // normal to P1 to P2
            Vector2D n2 = new Vector2D(-s.Y, s.X);   // normal to P3 to P4
            
            double pp = n1.X;
            double p = n1.Y;

            double qq = n2.X;
            double q = n2.Y;

            // n1.x * (x) + n1.y * (y) = n1.x * P1.x + n1.y * P1.y
            var pDot =pp*A.X + p*A.Y;

            // n2.x * (x) + n2.y * (y) = n2.x * P3.x + n2.y * P3.y
            var qDot = (qq*C.X) + (q*C.Y);

            // Figure out if the two lines are parallel
            if(IsParallel(n1,n2))
            {
                // Lines are parallel!
                return (false, null);

            }

            // Returns no crossing when the offset from C to A is perpendicular to the timing
            // line's normal, i.e. C already lies on the line through A and B.
            if(IsOrthogonal(A - C,n1))
            {
                //A-C and n1 are orthogonal. so no impact but possible intersect later.
                return (false, null);

            }

            // Find the coordinates of the intersection point by using Matrix Algebra
            double pdot = pDot;

            // Cramer's rule on n1·P = pDot and n2·P = qDot; the denominator is the determinant n1
            // × n2, which is zero only for parallel lines, so the parallel check must run first.
            double xIntersect = ((q*pdot) - (p*qDot))/((pp*q) - (p*qq));
            double yIntersect = ((-qq * pdot) + (pp * qDot)) / ((pp * q) - (p * qq));

            Vector2D intersection = new Vector2D(xIntersect, yIntersect);

            // see if the intersect point belongs both lines;
            if (IsBetween(A, B, intersection) && IsBetween(C, D, intersection)) { 
                // The point exists so we can set the intersection to true.
                return (true, intersection);
            }

            // They do not intersect
            return (false,null);
        }

        public static bool IsParallel(Vector2D v1, Vector2D v2)
        {
            // Normalize the vectors to eliminate distance issues.
            var dot = v1.Normalize().DotProduct(v2.Normalize());

            // Exact comparison: nearly parallel paths whose dot product rounds to 0.9999999 fall
            // through, and the determinant below becomes tiny, placing the point far away.
            if (dot == 1)
                return true;

            if (dot == -1)
                return true;

            return false;
        }

        public static bool IsOrthogonal(Vector2D v1, Vector2D v2)
        {
            var length = Math.Abs(v1.DotProduct(v2));

            if (length < 1E-11f)
            {
                return true;
            }
            
            return false;
        }

        public static bool IsBetween(Vector2D a, Vector2D b, Vector2D c)
        {
            bool toret = false;

            // tells if c is between points a and b.
            Vector2D omega = b - a;
            Vector2D psi = c - a;

            // Positive dot product keeps c on b's side of a; the squared-length test keeps it no
            // farther than b. An intersection exactly at a gives a zero dot product and is
            // rejected.
            if (omega.DotProduct(psi) > 0 && Math.Pow(omega.Length, 2) >= Math.Pow(psi.Length, 2))
                toret = true;

            return toret;
        }

        public static long GetIntersectingMicrosecondsUTC(GPSRecordViewModel gpsVehicleGPSRecordViewModelBefore, GPSRecordViewModel gpsVehicleGPSRecordViewModelAfter, Vector2D intersectPoint)
        {
            Vector2D ai = new Vector2D(intersectPoint.X - gpsVehicleGPSRecordViewModelBefore.Latitude, intersectPoint.Y - gpsVehicleGPSRecordViewModelBefore.Longitude);
            Vector2D aiAc = new Vector2D(gpsVehicleGPSRecordViewModelAfter.Latitude - gpsVehicleGPSRecordViewModelBefore.Latitude, gpsVehicleGPSRecordViewModelAfter.Longitude - gpsVehicleGPSRecordViewModelBefore.Longitude);

            // Fraction of the before-to-after distance travelled at the crossing, 0 to 1. Two
            // identical fixes give zero length here, but the parallel check upstream would already
            // reject that case.
            double percent = ai.Length / aiAc.Length;
            long timeDiff = (gpsVehicleGPSRecordViewModelAfter.MicrosecondsUTC - gpsVehicleGPSRecordViewModelBefore.MicrosecondsUTC);

            // Rounded up to whole microseconds. Example: fixes 1,000,000 µs apart with percent
            // 0.25 give before + 250,000.
            return gpsVehicleGPSRecordViewModelBefore.MicrosecondsUTC + (long)(Math.Ceiling(timeDiff * percent));
        }

        public static float DegreesToRadians(double degrees)
        {
            // Reduces to (-360, 360) before the float cast, keeping the sign of the input.
            degrees = degrees % 360;
            return (float)(Math.PI / 180 * degrees);
        }

        public static List<Vector2D> CreateCircle(double latitude, double longitude, double radius) { 
            List<Vector2D> results = new List<Vector2D>();


            // 361 points, 0 through 360 inclusive, so the last point repeats the first and closes
            // the outline.
            for (int i = 0; i <= 360; i++)
            {
                Vector2D initialPoint = new Vector2D(0, radius);

                Vector2D rotatedPoint = initialPoint.Rotate(Angle.FromDegrees(i));
                // X and Y are swapped so the point is stored as latitude, longitude like the other
                // vectors; radius is added in raw degree units.
                rotatedPoint = new Vector2D(rotatedPoint.Y + latitude, rotatedPoint.X + longitude);
                results.Add(rotatedPoint);
            }
            return results;
        }
    }
}
