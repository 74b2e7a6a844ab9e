using System;
using Library;

namespace AppCalc
{
}
