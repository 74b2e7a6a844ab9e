using System;
using Library;

namespace RollRetCalc
{
}
