/*
 * Reads a GPX file into a GPXImport with one course per trkseg element, each holding a name, a
 * thickness and its trkpt longitude/latitude points in document order. Any load or parse failure
 * shows an error message and returns false. gpxImport is always assigned, so on failure it holds
 * whatever was built before the error.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers.GPSImportHelperClasses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class GPSImportHelper
    {
        public static bool ImportGPXFile(string filePath, out GPXImport gpxImport)
        {
            gpxImport = new GPXImport();

            XmlDocument xmlFile = new XmlDocument();
            // With XmlResolver set to null, Load does not resolve external entities or DTD
            // references.
            xmlFile.XmlResolver = null;

            try
            {
                xmlFile.Load(filePath);

                gpxImport.Courses = new List<GPXImportCourse>();
                XmlNodeList tracks = xmlFile.GetElementsByTagName("trkseg");
                // i counts every trkseg from 1, named or not, so an unnamed third segment becomes
                // "Track 3".
                int i = 1;

                foreach (XmlElement track in tracks)
                {
                    GPXImportCourse course = new GPXImportCourse();

                    // GetElementsByTagName searches all descendants, so a name nested anywhere
                    // inside the segment is used, and only the first match counts.
                    XmlNodeList nameNodes = track.GetElementsByTagName("name");

                    if (nameNodes.Count > 0)
                    {
                        course.Name = nameNodes[0].InnerText;
                    }
                    else
                    {
                        course.Name = string.Format("Track {0}", i);
                    }

                    if (track.HasAttribute("width"))
                    {
                        // Invariant culture makes "12.5" parse as 12.5 under any system locale. A
                        // non-numeric width throws and ends the whole import in the catch.
                        course.Thickness = double.Parse(track.GetAttribute("width"), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        course.Thickness = 20;
                    }

                    course.Points = new List<GPXImportCoursePoint>();

                    foreach (XmlElement point in track.GetElementsByTagName("trkpt"))
                    {
                        // A trkpt missing lat or lon yields an empty string, which double.Parse
                        // rejects, so the whole import fails.
                        GPXImportCoursePoint newPoint = new GPXImportCoursePoint()
                        {
                            Longitude = double.Parse(point.GetAttribute("lon"), CultureInfo.InvariantCulture),
                            Latitude = double.Parse(point.GetAttribute("lat"), CultureInfo.InvariantCulture)
                        };

                        course.Points.Add(newPoint);
                    }

                    gpxImport.Courses.Add(course);
                    i++;
                }
            }
            catch(Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Import GPX File Error", ex.Message.ToString());
                return false;
            }

            return true;
        }
    }
}
