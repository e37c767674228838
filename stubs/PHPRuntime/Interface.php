<?php
// Stand-in for the host's PHP bridge. Arguments: the URL-encoded plug-in file, then the
// URL-encoded serialized variables or the path of a file holding them. The plug-in file reads and
// changes $vars; list variables ("^~" + separator + items) reach it as arrays and go back as the
// separator followed by the items. What is printed is $vars serialized.
$data = file_exists($argv[2]) ? file_get_contents($argv[2]) : $argv[2];
$vars = unserialize(urldecode($data));
foreach ($vars as $name => $value) {
    if (is_string($value) && substr($value, 0, 2) === '^~') {
        $vars[$name] = strlen($value) > 3 ? explode($value[2], substr($value, 3)) : array();
    }
}
include urldecode($argv[1]);
foreach ($vars as $name => $value) {
    if (is_array($value)) {
        $separator = '|';
        foreach (str_split('|,:;~@#$%^&*/<>.-+)(=') as $candidate) {
            if (strpos(implode('', $value), $candidate) === false) {
                $separator = $candidate;
                break;
            }
        }
        $vars[$name] = $value ? $separator . implode($separator, $value) : '';
    }
}
echo serialize($vars);
