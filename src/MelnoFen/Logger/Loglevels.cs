/*
 * Log levels ordered from All to None, so later values are numerically higher.
 */
using System;
namespace MelnoFen.Logger {
    public enum Loglevels { All, Information, Warning, Error, Exception, None };
}
