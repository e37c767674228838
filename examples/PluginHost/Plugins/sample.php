<?php
// Sample PHP plug-in: $vars holds the variables chosen on the panel, lists as arrays; each is
// changed by its type.
foreach ($vars as $name => $value) {
    if (is_array($value)) {
        $vars[$name][] = 'php';
    } elseif (is_int($value)) {
        $vars[$name] = $value + 1;
    } else {
        $vars[$name] = strtoupper($value) . ' from PHP';
    }
}
